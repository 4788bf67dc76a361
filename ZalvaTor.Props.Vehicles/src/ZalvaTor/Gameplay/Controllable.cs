using UnityEngine;

namespace ZalvaTor.Gameplay
{
    /// <summary>
    /// Base for anything a player or an AI controller drives.
    /// </summary>
    public abstract class Controllable : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
