/*
 * Button that flips AudioManager.SoundEnabled when released inside it and shows SpriteOn or
 * SpriteOff. Refresh reads the current state, so the image also catches up with changes made
 * elsewhere.
 */
using UnityEngine;
using ZalvaTor.Audio;
using ZalvaTor.Core.Managers;

namespace ZalvaTor.Gui.Components
{
    /// <summary>
    /// Switches the sound on and off (AudioManager.SoundEnabled, which persists) and shows the state.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SoundToggle : Button
    {
        public Sprite SpriteOn;
        public Sprite SpriteOff;

        public override void OnPressUp(Vector3 worldPoint, bool inside)
        {
            base.OnPressUp(worldPoint, inside);
            // A release outside the button only does the base handling.
            if (!inside)
                return;

            AudioManager audioManager = Manager<AudioManager>.Instance;
            audioManager.SoundEnabled = !audioManager.SoundEnabled;
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            GetComponent<SpriteRenderer>().sprite = Manager<AudioManager>.Instance.SoundEnabled ? SpriteOn : SpriteOff;
        }
    }
}
