// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Host: the stand-in-only calls through which a test or example does the engine's own work: the
// frame loop, the lifecycle and message dispatch (found by reflection, most-derived declaration, cached
// per type), coroutine stepping, deferred destroys, prefab marks, level loading, input, collision and
// joint-break delivery. No rendering and no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        internal static string dataPath;
        static string pendingLevel;
        static bool inFrame;
        static double fixedClock;

        public static Action<string> SceneBuilder;
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool QuitRequested { get; internal set; }

        public static void Reset(string persistentDataPath)
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingLevel = null;
            SceneBuilder = null;
            inFrame = false;
            fixedClock = 0;
            Time.Reset();
            Input.Reset();
            OpenedUrls.Clear();
            QuitRequested = false;
            Application.loadedLevelName = "";
            Screen.width = 1280;
            Screen.height = 720;
            AudioListener.volume = 1f;
            dataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Reload();
        }

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            inFrame = true;
            Time.Advance(deltaTime);
            for (fixedClock += Time.deltaTime; fixedClock >= Time.fixedDeltaTime - 1e-6; fixedClock -= Time.fixedDeltaTime)
            {
                Starts();
                Time.inFixed = true;
                Each("FixedUpdate");
                Time.inFixed = false;
            }
            Starts();
            Each("Update");
            Resume();
            Each("LateUpdate");
            var due = pendingDestroys.FindAll(p => p.due <= Time.time);
            pendingDestroys.RemoveAll(p => p.due <= Time.time);
            due.ForEach(p => DestroyNow(p.obj));
            Input.Reset(false);
            inFrame = false;
            if (pendingLevel != null)
            {
                var level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        public static void RunSeconds(float seconds)
        {
            for (var n = Mathf.CeilToInt(seconds * 60f - 0.001f); n > 0; n--)
                RunFrame();
        }

        public static void PressKey(KeyCode key) => Input.down.Add(key);
        public static void ReleaseKey(KeyCode key) => Input.up.Add(key);

        public static void SetMousePosition(Vector3 screenPosition) => Input.mousePosition = screenPosition;
        public static void MouseDown(int button = 0) => PressKey(KeyCode.Mouse0 + button);
        public static void MouseUp(int button = 0) => ReleaseKey(KeyCode.Mouse0 + button);

        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.prefabMark = true;
            return go;
        }

        public static void DeliverCollision(GameObject receiver, Collision collision) => Send(receiver, "OnCollisionEnter", collision, false);

        public static void BreakJoint(Joint joint, float breakForce)
        {
            Send(joint.go, "OnJointBreak", breakForce, false);
            DestroyNow(joint);
        }

        public static void DefineLayer(int index, string name) => LayerMask.names[index] = name;

        internal static bool Live(GameObject go) => !go.destroyed && !go.dying && go.activeInHierarchy && !go.InPrefab;
        static bool Live(Component c) => !c.destroyed && !c.dying && Live(c.go);

        // Brings a behaviour's lifecycle in line with its state: Awake once live, OnEnable/OnDisable on change;
        // a behaviour whose object is no longer live loses its coroutines.
        internal static void Sync(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed)
                return;
            if (!b.awoken && Live(c))
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            var on = b.awoken && b.enabled && Live(c);
            if (on != b.isOn)
            {
                b.isOn = on;
                Call(b, on ? "OnEnable" : "OnDisable", null);
            }
            if (!Live(c))
                coroutines.ForEach(r => r.done |= r.owner == (object)b);
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                Sync(c);
            foreach (var child in go.transform.children.ToArray())
                SyncTree(child.go);
        }

        static MethodInfo[] Lookup(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out var found))
            {
                found = new MethodInfo[0];
                for (var t = type; t != null && t.Assembly != typeof(Host).Assembly && found.Length == 0; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToArray();
                methodCache[(type, name)] = found;
            }
            return found;
        }

        // Calls the message method `name` on target if it has one; an IEnumerator result runs as a coroutine.
        internal static bool Call(object target, string name, object value)
        {
            var methods = Lookup(target.GetType(), name);
            var m = methods.FirstOrDefault(x => value != null && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 1);
            if (m == null)
                return false;
            try
            {
                if (m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
            return true;
        }

        // SendMessage/BroadcastMessage: every MonoBehaviour (disabled ones too) of a live object.
        internal static bool Send(GameObject go, string name, object value, bool tree)
        {
            if (!Live(go))
                return false;
            var any = false;
            foreach (var c in go.components.ToArray())
                any |= c is MonoBehaviour && !c.destroyed && Call(c, name, value);
            if (tree)
                foreach (var child in go.transform.children.ToArray())
                    any |= Send(child.go, name, value, true);
            return any;
        }

        internal static void SendAll(string name, object value)
        {
            foreach (var go in objects.ToArray())
                Send(go, name, value, false);
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>();

        static void Starts()
        {
            foreach (var b in Behaviours())
                if (b.isOn && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.isOn && b.started)
                    Call(b, message, null);
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            c.frame = Time.frameCount;
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            var wait = c.wait = c.routine.Current;
            if (wait is WaitForSeconds s)
                c.until = Time.time + s.seconds;
            else if (wait is IEnumerator nested)
                c.wait = c.owner.StartCoroutine(nested);
        }

        /// <summary>
        /// Only WaitForSeconds and Coroutine waits are checked; any other yielded value resumes in
        /// the next frame after Update, while Unity resumes WaitForEndOfFrame at the end of the
        /// same frame and WaitForFixedUpdate after FixedUpdate.
        /// </summary>
        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        // After Update: steps the coroutines that yielded in an earlier frame and whose wait is over.
        static void Resume()
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame < Time.frameCount && Ready(c))
                    Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
                tree.ForEach(g => g.dying = true);
                SyncTree(go);
                foreach (var b in tree.SelectMany(g => g.components.ToArray()).OfType<Behaviour>())
                    if (b.awoken)
                        Call(b, "OnDestroy", null);
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
            else if (o is Transform)
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                c.dying = true;
                Sync(c);
                if (c is Behaviour b && b.awoken)
                    Call(b, "OnDestroy", null);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
                o.destroyed = true;
        }

        // Destroys every scene object not kept with DontDestroyOnLoad, then builds the level (at the end of the
        // frame when called during one, as Unity loads a level on the next frame).
        internal static void LoadLevel(string name)
        {
            if (inFrame)
            {
                pendingLevel = name;
                return;
            }
            foreach (var go in objects.ToArray())
                if (go.transform.parentTransform == null && !go.prefabMark && !go.keepOnLoad)
                    DestroyNow(go);
            Application.loadedLevelName = name;
            SceneBuilder?.Invoke(name);
        }
    }
}
