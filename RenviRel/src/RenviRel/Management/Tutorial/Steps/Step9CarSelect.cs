/*
 * Walkthrough stage bound to the car selection menu: on entry it fetches the menu and points a
 * tooltip at the upgrade button, and on leaving it installs Step10CarUpgrade as the next stage.
 */
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.Garage;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
/// <summary>
/// Garage again, this time heading for the upgrade screen.
/// </summary>
public class Step9CarSelect : TutorialStep
{
	public Step9CarSelect() : base(typeof(RenviRel.Gui.Menus.Garage.CarSelectionMenu)) {}
	
	#region TutorialStep implementation
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step10CarUpgrade());
	}
	
	public override void OnEnteredContext()
	{
		// Must run first because it fills Menu; without it GetMenu below returns null and reading
		// csm.ButtonUpgrade throws.
		base.OnEnteredContext();
		
		RenviRel.Gui.Menus.Garage.CarSelectionMenu csm = GetMenu<RenviRel.Gui.Menus.Garage.CarSelectionMenu>();
		
		string text = "Press the UPGRADE-button.";
		TutorialManager.ShowToolTip(text, csm.ButtonUpgrade, new Vector2(0.88f, 0.16f), new Vector2(1f, 1f));
	}

	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		// When Menu is unset, as before entering the context, csm is null and this throws.
		RenviRel.Gui.Menus.Garage.CarSelectionMenu csm = GetMenu<RenviRel.Gui.Menus.Garage.CarSelectionMenu>();
		// Only upgrade is allowed, so leaving this menu always goes to Step10CarUpgrade.
		return new ZalvaTor.Gui.Components.GuiComponent[1] {csm.ButtonUpgrade};
	}
	
	#endregion
}
}
