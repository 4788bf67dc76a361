// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Object.Instantiate: clones a GameObject tree (or a plain Object) copying fields the way Unity's serializer
// does: public and [SerializeField] fields of serializable types (deep copies of [Serializable] values, lists
// and arrays); references into the cloned tree are remapped to the clones. The stand-in's own components
// copy all their data. Other fields keep what the new instance's constructor gave them. No prefab links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Host
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).go;
            var root = CloneTree(source, map);
            foreach (var pair in map)
                if (!(pair.Key is GameObject) && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map, 0);
            root.objectName = source.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            t.position = position ?? source.transform.position;
            t.rotation = rotation ?? source.transform.rotation;
            SyncTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, activeSelfValue = source.activeSelfValue };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localPosition = source.transform.localPosition;
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var copy = map[c] = go.Attach(c.GetType());
                    if (c is Behaviour b)
                        ((Behaviour)copy).enabledValue = b.enabledValue;
                }
            foreach (var child in source.transform.children)
            {
                var t = CloneTree(child.go, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (var t = source.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var own = t.Assembly == typeof(Host).Assembly;
                foreach (var f in t.GetFields(Fields))
                    if (own || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        f.SetValue(target, Copy(f.GetValue(source), map, depth));
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
                t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                t = t.GetGenericArguments()[0];
            return Plain(t) || typeof(Object).IsAssignableFrom(t) || t == typeof(AnimationCurve)
                || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Host).Assembly && t.Namespace?.StartsWith("System") != true;
        }

        // Values copied as they are: primitives, enums, strings and the stand-in's own structs (Vector3, Color...).
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Assembly == typeof(Host).Assembly;

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the clone, while Unity's serializer gives a null
                // [Serializable] class field a new default instance, since it stores no null for
                // such classes.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    if (Plain(a.GetType().GetElementType()))
                        return a.Clone();
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++)
                        array.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                        copy.Add(Copy(item, map, depth));
                    return copy;
            }
            // This stub copies the runtime type, so a subclass value keeps its type, while Unity's
            // serializer stores such a field as its declared type and drops the subclass part.
            var t = value.GetType();
            if (Plain(t))
                return value;
            if (depth > 10)
                return null;
            var result = t.IsValueType ? value : t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
