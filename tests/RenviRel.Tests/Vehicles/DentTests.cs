/*
 * Tests mesh denting. DeformMeshes is set on the prefab before spawning, and the spawned car's
 * body mesh then carries a MeshDeformer. A wall hit moves only the vertex at the contact, and by
 * no more than the maximum deform. A jointed part that has its own mesh dents from collisions fed
 * to that part directly.
 */
using UnityEngine;
using Xunit;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Tools;

namespace RenviRel.Tests.Vehicles
{
    public class DentTests
    {
        public DentTests() => CarBuilder.ResetScene();

        /// <summary>
        /// Returns the distance vertex i moved between two vertex snapshots.
        /// </summary>
        static float Moved(Vector3[] before, Vector3[] after, int i) => Vector3.Distance(before[i], after[i]);

        [Fact]
        public void AHitDentsTheBodyNearTheContactByAtMostMaxDeform()
        {
            var prefab = CarBuilder.CreatePrefab();
            // The flag goes on the prefab before Spawn, and the test expects the spawned copy to
            // have a MeshDeformer.
            prefab.GetComponent<VehicleVisuals>().DeformMeshes = true;
            var car = CarBuilder.Spawn(prefab);
            var body = car.VehicleVisuals.BodyMeshes[0];
            // Mesh.vertices returns a copy of the array, so before stays a snapshot from before
            // the hit.
            var before = body.sharedMesh.vertices;

            Assert.NotNull(body.GetComponent<MeshDeformer>());

            // vertex 7 is the front right top corner (1, 0.5, 2); vertex 6 (-1, 0.5, 2) is 2 m away
            CarBuilder.Hit(car, car.GetComponent<BoxCollider>(), CarBuilder.Wall(), new Vector3(0f, 0f, -20f), new Vector3(1f, 0.3f, 2f));

            var after = body.mesh.vertices;
            // Vertex 7 must move more than 0.1 and at most 0.2, with 1e-4 allowed for float error.
            // Vertices 0 to 6 must not move at all, including vertex 6 two metres away.
            Assert.True(Moved(before, after, 7) > 0.1f && Moved(before, after, 7) <= 0.2f + 1e-4f);
            for (var i = 0; i < 7; i++)
                Assert.Equal(0f, Moved(before, after, i));
        }

        [Fact]
        public void ADeformerOnAJointPartDentsOnItsOwnCollisions()
        {
            var prefab = CarBuilder.CreatePrefab();
            prefab.GetComponent<VehicleVisuals>().DeformMeshes = true;
            var car = CarBuilder.Spawn(prefab);
            var hood = new GameObject("Hood");
            hood.transform.parent = car.transform;
            hood.AddComponent<BoxCollider>();
            hood.AddComponent<FixedJoint>();
            // The mesh has a single vertex at the hood's origin, which is also the contact point
            // used below.
            var mesh = hood.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero } };
            var part = car.VehicleDamage.AddPart(hood.transform, true, true);

            // The contact is fed to the part itself rather than to the car, with a 1 m/s velocity.
            CarBuilder.Hit(part, hood.GetComponent<BoxCollider>(), CarBuilder.Wall(), new Vector3(0f, 0f, -1f), hood.transform.position);

            Assert.True(mesh.vertices[0].magnitude > 0.05f);
        }
    }
}
