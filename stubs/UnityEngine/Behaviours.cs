// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Behaviour (enabled), MonoBehaviour (coroutines, stepped by Host's frame loop), ScriptableObject,
// the yield instructions, SendMessageOptions and the attributes the code uses. No Invoke, no editor.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Behaviour and its subclasses take no comment where they work as Unity's do; the only
    /// difference noted in this file is on ContextMenu below.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool awoken, started, isOn;
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                Host.Sync(this);
            }
        }

        public bool isActiveAndEnabled => isOn;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the first step at once, like Unity; refused (logged) on an inactive GameObject.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            Host.coroutines.Add(c);
            Host.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Host.coroutines)
                if (c.owner == (object)this)
                    c.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            Host.Call(o, "Awake", null);
            Host.Call(o, "OnEnable", null);
            return o;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;
        internal float until;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// This stub drops itemName, while Unity's ContextMenu keeps it in its menuItem field.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) => this.types = types;
    }
}
