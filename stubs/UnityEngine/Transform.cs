// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Transform: the parent/child tree and the local/world pose computed for real (position, rotation, scale,
// Transform/InverseTransform*). Setting the parent keeps the world pose; with non-uniform scale under a
// rotated parent, lossyScale is approximated componentwise (no shear). No hierarchy change events.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public bool IsChildOf(Transform p) => this == p || parentTransform != null && parentTransform.IsChildOf(p);

        void SetParent(Transform p)
        {
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Vector3.Scale(scale, Inverse(p.lossyScale));
            Host.SyncTree(go);
        }

        static Vector3 Inverse(Vector3 s) => new Vector3(1f / s.x, 1f / s.y, 1f / s.z);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Vector3.Scale(Inverse(localScale), Quaternion.Inverse(localRotation) * (v - localPosition));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        // Direct children only; "a/b" walks down a path.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t?.children.Find(c => c.name == part)) == null)
                    return null;
            return t;
        }

        // Walks the live child list by index, as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < children.Count; i++)
                yield return children[i];
        }

        // World bounds of a local box (center, size): the AABB of its eight transformed corners.
        internal Bounds TransformBounds(Vector3 center, Vector3 size)
        {
            var b = new Bounds(TransformPoint(center), Vector3.zero);
            for (var i = 0; i < 8; i++)
                b.Encapsulate(TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
            return b;
        }
    }
}
