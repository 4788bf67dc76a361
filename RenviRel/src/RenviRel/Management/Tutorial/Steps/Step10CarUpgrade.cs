/*
 * Tutorial step tied to CarUpgradeMenu. On entry it either points straight at the back button when
 * nothing is selected, or tops up the player's dollars, waits for the upgrade purchase and points
 * at the buy button. After a purchase it switches to the back hint, and leaving the menu in any
 * way moves on to Step11CarSelect. GetInteractableComponents allows one button for each stage.
 */
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Statistics;
using ZalvaTor.Gui.Components;

namespace RenviRel.Management.Tutorial.Steps
{
/// <summary>
/// Upgrade screen: the player buys the selected upgrade, then goes back to the garage.
/// </summary>
public class Step10CarUpgrade : TutorialStep
{
	/// <summary>
	/// Turns true when the back hint shows, switching the one allowed button from buy to back.
	/// </summary>
	private bool isBackStage;
	
	public Step10CarUpgrade() : base(typeof(RenviRel.Gui.Menus.Garage.CarUpgradeMenu)) {}
	
	#region TutorialStep implementation
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step11CarSelect());
	}
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		CarUpgradeSelector selector = GetMenu<CarUpgradeMenu>().CarUpgradeSelector;
		CarUpgrade upgrade = selector.SelectedUpgrade;
		// With nothing left to buy, only the way back is hinted.
		if (upgrade == null)
		{
			ShowBackHint();
			return;
		}
		
		// The player gets the missing money, so the purchase cannot fail.
		PlayerProfile profile = PlayerProfile.Instance;
		// With 200 dollars and a price of 500, dollars become exactly 500 and are saved at once.
		if (profile.Dollars < upgrade.PriceDollars)
		{
			profile.Dollars = upgrade.PriceDollars;
			profile.Save();
		}
		
		selector.OnUpgradePurchased += OnUpgradePurchased;
		
		string text = "Buy this upgrade to make\nyour truck stronger.";
		TutorialManager.ShowToolTip(text, selector.BuyBox.ButtonBuy);
	}
	
	private void OnUpgradePurchased(CarUpgrade upgrade)
	{
		// Unsubscribes first, so a later purchase does not show the hint again.
		GetMenu<CarUpgradeMenu>().CarUpgradeSelector.OnUpgradePurchased -= OnUpgradePurchased;
		ShowBackHint();
	}
	
	private void ShowBackHint()
	{
		isBackStage = true;
		CarUpgradeMenu menu = GetMenu<CarUpgradeMenu>();
		// Sends the interactable list again because isBackStage has just changed it.
		TutorialManager.SetInteractableComponents(GetInteractableComponents());
		
		string text = "Well done! Now let's return.";
		TutorialManager.ShowToolTip(text, menu.ButtonBack);
	}
	
	public override GuiComponent[] GetInteractableComponents()
	{
		CarUpgradeMenu menu = GetMenu<CarUpgradeMenu>();
		if (isBackStage)
			return new GuiComponent[1] {menu.ButtonBack};
		
		return new GuiComponent[1] {menu.CarUpgradeSelector.BuyBox.ButtonBuy};
	}
	
	#endregion
}
}
