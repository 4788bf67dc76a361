using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Menu;

namespace ZalvaTor.Core
{
    /// <summary>
    /// Runtime containers that AwesomeCore keeps at the scene root.
    /// </summary>
    public enum CoreTransforms
    {
        Cars
    }

    /// <summary>
    /// The game's core: keeps its root (with the persistent managers) across level loads, loads levels and pauses.
    /// </summary>
    public class AwesomeCore : Manager<AwesomeCore>
    {
        public string MainMenuLevelName = "MainMenu";

        public bool IsPaused
        {
            get { return Time.timeScale == 0f; }
            set { Time.timeScale = value ? 0f : 1f; }
        }

        protected override void AwakeManager()
        {
            DontDestroyOnLoad(transform.root.gameObject);
        }

        /// <summary>
        /// Unpauses, loads the level and resets the menus (the start menu only on the main menu).
        /// </summary>
        public void LoadLevel(string name)
        {
            IsPaused = false;
            Application.LoadLevel(name);
            Manager<MenuManager>.Instance.ResetMenus(name == MainMenuLevelName);
        }

        public void LoadMainMenu()
        {
            LoadLevel(MainMenuLevelName);
        }

        public void RestartLevel()
        {
            LoadLevel(Application.loadedLevelName);
        }

        /// <summary>
        /// The root GameObject named after the container, created if missing. It belongs to the level.
        /// </summary>
        public static Transform GetTransform(CoreTransforms coreTransform)
        {
            string name = coreTransform.ToString();
            GameObject container = GameObject.Find("/" + name);
            return container != null ? container.transform : new GameObject(name).transform;
        }
    }
}
