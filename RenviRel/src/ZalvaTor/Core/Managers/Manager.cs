using UnityEngine;

namespace ZalvaTor.Core.Managers
{
    /// <summary>
    /// Base of the singleton managers. The first one registers itself; a later duplicate (a second Core after
    /// the main menu is loaded again) destroys its GameObject.
    /// </summary>
    public abstract class Manager<T> : MonoBehaviour where T : Manager<T>
    {
        private static T instance;

        /// <summary>
        /// The registered instance, else the one in the scene (so it works before its Awake), else null.
        /// </summary>
        public static T Instance
        {
            get { return instance != null ? instance : FindObjectOfType<T>(); }
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                enabled = false;
                Destroy(gameObject);
                return;
            }

            instance = (T)this;
            AwakeManager();
        }

        private void Update()
        {
            UpdateManager();
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        protected virtual void AwakeManager()
        {
        }

        protected virtual void UpdateManager()
        {
        }

        /// <summary>
        /// Returns the child of parent with that name, created empty if missing.
        /// </summary>
        protected Transform VerifyTransformChild(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                    return child;
            }

            Transform created = new GameObject(name).transform;
            created.parent = parent;
            created.localPosition = Vector3.zero;
            return created;
        }
    }
}
