// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// GameObject and Component: the component list, active state (OnEnable/OnDisable via Host.Sync),
// AddComponent (RequireComponent, then Awake/OnEnable at once), GetComponent* with base-type and
// interface matching, SendMessage/BroadcastMessage and GameObject.Find. No tags, no scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, prefabMark, keepOnLoad, dying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            transform = (Transform)Attach(typeof(Transform));
            Host.objects.Add(this);
            foreach (var type in components)
                AddComponent(type);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// This stub stores any int. Unity accepts only layers 0 to 31: it logs an error for any
        /// other value and leaves the layer unchanged.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parentTransform == null || transform.parentTransform.go.activeInHierarchy);

        internal bool InPrefab
        {
            get
            {
                for (var t = transform; t != null; t = t.parentTransform)
                    if (t.go.prefabMark)
                        return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            Host.SyncTree(this);
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var type in r.types.Where(t => GetComponent(t) == null))
                    AddComponent(type);
            var c = Attach(componentType);
            Host.Sync(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                Collect(child.go, found, includeInactive);
        }

        /// <summary>
        /// This stub walks every parent whatever its active state. Unity's default
        /// GetComponentInParent returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentTransform)
                foreach (var c in t.go.components)
                    if (c is T found)
                        return found;
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => Message(methodName, null, false, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Message(methodName, value, false, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Message(methodName, null, true, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Message(methodName, value, true, options);

        void Message(string methodName, object value, bool tree, SendMessageOptions options)
        {
            if (!Host.Send(this, methodName, value, tree) && options == SendMessageOptions.RequireReceiver && Host.Live(this))
                Debug.LogError((tree ? "BroadcastMessage " : "SendMessage ") + methodName + " has no receiver!");
        }

        // "a/b" matches an object named b whose parent is named a; a leading '/' anchors the path at a root.
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            return Host.objects.Where(Host.Live).FirstOrDefault(go =>
            {
                var t = go.transform;
                for (var i = parts.Length - 1; i >= 0; i--, t = t.parentTransform)
                    if (t == null || t.name != parts[i])
                        return false;
                return !name.StartsWith("/") || t == null;
            });
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool dying;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
    }
}
