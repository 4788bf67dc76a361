using RenviRel.Gameplay.Boosts;
using UnityEngine;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
    /// <summary>
    /// Shows the boost won from a rewarded ad.
    /// </summary>
    public class BoostRewardedMessageBoxContent : MessageBoxContent
    {
        public SpriteRenderer SpriteRendererIcon;

        public void SetRewardedBoost(CarBoost boost)
        {
            SpriteRendererIcon.sprite = boost.Icon;
            TextMessage.text = "You got a free boost:\n" + boost.Name;
        }
    }
}
