using UnityEngine;

namespace ZalvaTor.Gameplay.GameMode
{
    /// <summary>
    /// Base of the rules of a running level; it registers itself with GameModeManager.
    /// </summary>
    public abstract class GameMode : MonoBehaviour
    {
    }
}
