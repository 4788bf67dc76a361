/*
 * Shows the stock truck in the car selection menu with a tooltip on the next button, which is the
 * only interactable control, and moves on to the boost selection step when that menu is left.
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
public class Step3CarSelect : TutorialStep
{
	public Step3CarSelect() : base(typeof(RenviRel.Gui.Menus.Garage.CarSelectionMenu)) {}
	
	#region TutorialStep implementation
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step4BoostSelect());
	}
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		RenviRel.Gui.Menus.Garage.CarSelectionMenu csm = GetMenu<RenviRel.Gui.Menus.Garage.CarSelectionMenu>();
		
		string text = "This is your current stock truck\nPress the next button.";
		TutorialManager.ShowToolTip(text, csm.ButtonNext, new Vector2(0.88f, 0.16f), new Vector2(1f, 1f));
	}
	
	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		RenviRel.Gui.Menus.Garage.CarSelectionMenu csm = GetMenu<RenviRel.Gui.Menus.Garage.CarSelectionMenu>();
		// Only ButtonNext is offered here, whereas the later car step targets ButtonNextCar.
		return new ZalvaTor.Gui.Components.GuiComponent[1] {csm.ButtonNext};
	}
	
	#endregion
}
}
