using UnityEngine;

namespace ZalvaTor.Tools
{
    /// <summary>
    /// Dents the mesh of its MeshFilter: vertices within DeformRadius of an impact are pushed
    /// along the impact, each at most MaxDeform away from where it started.
    /// </summary>
    public class MeshDeformer : MonoBehaviour
    {
        public float DeformNoise;
        public float DeformRadius;
        public float MaxDeform;

        Mesh mesh;
        Vector3[] originalVertices;

        /// <summary>
        /// Reached when the deformer sits on a rigidbody, as on a part with joints.
        /// </summary>
        void OnCollisionEnter(Collision collision)
        {
            for (var i = 0; i < collision.contacts.Length; i++) {
                Deform(collision.contacts[i].point, collision.relativeVelocity * 0.1f);
            }
        }

        public void Deform(Vector3 worldPoint, Vector3 force)
        {
            if (mesh == null) {
                // The filter's own copy of the mesh is changed, and its first vertices are kept.
                mesh = GetComponent<MeshFilter>().mesh;
                originalVertices = mesh.vertices;
            }

            var vertices = mesh.vertices;
            var localPoint = transform.InverseTransformPoint(worldPoint);
            var localForce = transform.InverseTransformDirection(force);

            for (var i = 0; i < vertices.Length; i++) {
                var distance = Vector3.Distance(vertices[i], localPoint);

                if (distance > DeformRadius) {
                    continue;
                }

                var noise = new Vector3(Random.Range(-DeformNoise, DeformNoise), Random.Range(-DeformNoise, DeformNoise), Random.Range(-DeformNoise, DeformNoise));
                var offset = vertices[i] + localForce * (1f - distance / DeformRadius) + noise - originalVertices[i];

                vertices[i] = originalVertices[i] + Vector3.ClampMagnitude(offset, MaxDeform);
            }

            mesh.vertices = vertices;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }
}
