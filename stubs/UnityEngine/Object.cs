// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// UnityEngine.Object: instance identity, Unity's "fake null" after Destroy, deferred Destroy, Instantiate
// (see Host.Clone) and the Find functions over the stand-in's scene. There is no asset database.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.go.objectName : objectName; }
            set { if (this is Component c) c.go.objectName = value; else objectName = value; }
        }

        public override int GetHashCode() => id;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Takes effect at the end of the frame, or after t seconds of game time.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                Host.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? (target as Component)?.go).keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Host.Clone(original, position, rotation, parent);

        // Active, non-prefab GameObjects and their components only, as in Unity; the array has the asked type.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Host.objects.Where(Host.Live))
            {
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            var array = Array.CreateInstance(type, found.Count);
            Array.Copy(found.ToArray(), array, found.Count);
            return (Object[])array;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }
}
