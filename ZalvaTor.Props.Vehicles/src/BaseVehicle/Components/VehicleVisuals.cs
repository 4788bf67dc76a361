/*
 * Sets up visual state once the vehicle is assigned: it gathers every child MeshRenderer and, when
 * DeformMeshes is on, attaches a MeshDeformer to each listed body mesh using the shared radius,
 * noise and maximum settings. VehicleDamage reads the same settings when it adds deformable parts.
 */
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Tools;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
    public abstract class VehicleVisuals : VehicleComponent
    {
        public MeshFilter[] BodyMeshes;

        public MeshRenderer[] MeshRenderers { get; protected set; }

        public bool DeformMeshes;

        public float DeformRadius = 0.4f;
        public float DeformNoise = 0.005f;
        public float MaxDeform = 0.2f;

        protected MeshDeformer[] meshDeformers;

        protected override void OnVehicleSet()
        {
            base.OnVehicleSet();

            MeshRenderers = GetComponentsInChildren<MeshRenderer>();

            if (DeformMeshes) {
                if (BodyMeshes.Length == 0) {
                    Debug.LogWarning("Meshes not set in car visuals for car " + name + ".");

                    // An empty BodyMeshes list leaves meshDeformers null.
                    return;
                }

                meshDeformers = new MeshDeformer[BodyMeshes.Length];
                for (var i = 0; i < BodyMeshes.Length;i++ ) {
                    var meshFilter = BodyMeshes[i];

                    // A missing entry leaves its slot in meshDeformers null, keeping indices
                    // aligned with BodyMeshes.
                    if (meshFilter == null) {
                        Debug.LogWarning("Missing body mesh reference for car " + name + ". ", this);
                        continue;
                    }

                    var deformer = meshFilter.gameObject.AddComponent<MeshDeformer>();
                    deformer.DeformNoise = DeformNoise;
                    deformer.DeformRadius = DeformRadius;
                    deformer.MaxDeform = MaxDeform;

                    meshDeformers[i] = deformer;
                }
            }
        }
    }
}
