using System;
using UnityEngine;

namespace ZalvaTor.Tools
{
    /// <summary>
    /// Divides a box collider logically into a grid of sections (for example front/rear and
    /// left/right) so a contact point can be told apart by the section it lies in.
    /// </summary>
    [Serializable]
    public class BoxColliderSplitter
    {
        /// <summary>
        /// One cell of the grid; X, Y and Z are its indices, Bounds its box in the collider's local space.
        /// </summary>
        public class BoxColliderSection
        {
            public int X, Y, Z;
            public Bounds Bounds;
        }

        public BoxCollider BoxCollider;

        public int SectionsX = 2;
        public int SectionsY = 1;
        public int SectionsZ = 2;

        /// <summary>
        /// Points this far outside the box (as a fraction of its size) still count as on it.
        /// </summary>
        const float tolerance = 0.05f;

        BoxColliderSection[,,] sections;

        public void Initialize()
        {
            sections = new BoxColliderSection[SectionsX, SectionsY, SectionsZ];

            var cellSize = new Vector3(BoxCollider.size.x / SectionsX, BoxCollider.size.y / SectionsY, BoxCollider.size.z / SectionsZ);
            var min = BoxCollider.center - BoxCollider.size * 0.5f;

            for (var x = 0; x < SectionsX; x++) {
                for (var y = 0; y < SectionsY; y++) {
                    for (var z = 0; z < SectionsZ; z++) {
                        var center = min + new Vector3((x + 0.5f) * cellSize.x, (y + 0.5f) * cellSize.y, (z + 0.5f) * cellSize.z);

                        sections[x, y, z] = new BoxColliderSection {
                            X = x, Y = y, Z = z,
                            Bounds = new Bounds(center, cellSize)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Finds the section under a world point on the box's surface; false for points clearly
        /// outside the box.
        /// </summary>
        public bool TryGetSection(Vector3 worldPoint, out BoxColliderSection section)
        {
            section = null;

            var local = BoxCollider.transform.InverseTransformPoint(worldPoint) - BoxCollider.center;

            int x, y, z;
            if (!TryGetCell(local.x / BoxCollider.size.x, SectionsX, out x) ||
                !TryGetCell(local.y / BoxCollider.size.y, SectionsY, out y) ||
                !TryGetCell(local.z / BoxCollider.size.z, SectionsZ, out z)) {
                return false;
            }

            section = sections[x, y, z];

            return true;
        }

        /// <summary>
        /// Maps a coordinate normalised to -0.5..0.5 to a cell index.
        /// </summary>
        static bool TryGetCell(float normalised, int count, out int cell)
        {
            var t = normalised + 0.5f;

            cell = Mathf.Clamp((int)Mathf.Floor(t * count), 0, count - 1);

            return t >= -tolerance && t <= 1f + tolerance;
        }
    }
}
