/*
 * Guides the first mission pick. On entering, any selected slot is cleared, deselecting is
 * disabled, and the first mission slot gets a one-shot click handler and a tooltip. Clicking that
 * slot moves the tooltip to the details popup's start button. Leaving the menu advances to the car
 * selection step.
 */
using RenviRel.Gui.Menus;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
public class Step2MissionSelect : TutorialStep
{
	private RenviRel.Gui.Menus.MissionSlot firstMissionSlot;
	
	public Step2MissionSelect() : base(typeof(RenviRel.Gui.Menus.MissionSelectMenu)) {}
	
	#region TutorialStep implementation
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		RenviRel.Gui.Menus.MissionSelectMenu menu = GetMenu<RenviRel.Gui.Menus.MissionSelectMenu>();
		menu.UnsetSelectedMissionSlot();
		menu.AllowDeselecting = false;
		
		// This assumes at least one mission slot exists. The field is also read by
		// GetInteractableComponents, so it must be set here before that method is called.
		firstMissionSlot = menu.MissionSlots[0];
		
		firstMissionSlot.OnClicked += OnMissionSlotClicked;
		
		string text = "Select your first truck derby!";
		TutorialManager.ShowToolTip(text, firstMissionSlot);
	}
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		
		TutorialManager.SetStep(new Step3CarSelect());
	}
	
	private void OnMissionSlotClicked(GuiComponent sender)
	{
		// Detaching first keeps later clicks on the slot from moving the tooltip again.
		firstMissionSlot.OnClicked -= OnMissionSlotClicked;
		TutorialManager.RestoreComponent(firstMissionSlot);
		
		RenviRel.Gui.Menus.MissionSelectMenu menu = GetMenu<RenviRel.Gui.Menus.MissionSelectMenu>();
		string text = "Press here to start.";
		TutorialManager.ShowToolTip(text, menu.MissionDetailsPopupBox.ButtonStart);
	}
	
	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		RenviRel.Gui.Menus.MissionSelectMenu missionSelectMenu = GetMenu<RenviRel.Gui.Menus.MissionSelectMenu>();
		
		return new ZalvaTor.Gui.Components.GuiComponent[2] {
			firstMissionSlot, 
			missionSelectMenu.MissionDetailsPopupBox.ButtonStart
		};
	}
	
	#endregion
}
}
