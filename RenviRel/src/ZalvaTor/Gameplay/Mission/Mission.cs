using UnityEngine;

namespace ZalvaTor.Gameplay.Mission
{
    /// <summary>
    /// Base of a playable mission asset.
    /// </summary>
    public abstract class Mission : ScriptableObject
    {
        public string ID;
        public bool UseTrailer;
    }
}
