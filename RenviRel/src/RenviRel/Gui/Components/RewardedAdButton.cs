using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Components
{
	/// <summary>
	/// Offers a rewarded video. The game has no rewarded-ad provider (AdManager creates no rewarded
	/// ad), so no ad is ever ready and the button hides itself.
	/// </summary>
	public class RewardedAdButton : Button
	{
		protected override void UpdateComponent()
		{
			base.UpdateComponent();
			gameObject.SetActive(false);
		}
	}
}
