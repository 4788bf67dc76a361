/*
 * Second mission selection pass, built like the first but targeting the third mission slot.
 * Entering clears the selection, forbids deselecting, attaches a one-shot click handler and shows
 * a tooltip. The click moves the tooltip to the details popup's start button, and leaving the menu
 * advances to the next car selection step.
 */
using RenviRel.Gui.Menus;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
public class Step8MissionSelect : TutorialStep
{
	RenviRel.Gui.Menus.MissionSlot ovalMissionSlot;
	
	public Step8MissionSelect() : base(typeof(RenviRel.Gui.Menus.MissionSelectMenu)) {}
	
	#region TutorialStep implementation
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		MissionSelectMenu menu = GetMenu<MissionSelectMenu>();
		menu.UnsetSelectedMissionSlot();
		menu.AllowDeselecting = false;
		
		// Index 2 is the third slot, so the menu must hold at least three slots; the field also
		// feeds GetInteractableComponents.
		ovalMissionSlot = menu.MissionSlots[2];
		
		ovalMissionSlot.OnClicked += OnMissionSlotClicked;
		
		string text = "Select your first truck race!";
		TutorialManager.ShowToolTip(text, ovalMissionSlot);
	}
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step9CarSelect());
	}
	
	private void OnMissionSlotClicked(ZalvaTor.Gui.Components.GuiComponent sender)
	{
		// Detaching first keeps later clicks on the slot from moving the tooltip again.
		ovalMissionSlot.OnClicked -= OnMissionSlotClicked;
		
		TutorialManager.RestoreComponent(ovalMissionSlot);
		
		MissionSelectMenu menu = GetMenu<MissionSelectMenu>();
		string text = "Press here to start.";
		TutorialManager.ShowToolTip(text, menu.MissionDetailsPopupBox.ButtonStart);		
	}
	
	public override GuiComponent[] GetInteractableComponents()
	{
		RenviRel.Gui.Menus.MissionSelectMenu missionSelectMenu = GetMenu<RenviRel.Gui.Menus.MissionSelectMenu>();
		
		return new ZalvaTor.Gui.Components.GuiComponent[2] {
			ovalMissionSlot, 
			missionSelectMenu.MissionDetailsPopupBox.ButtonStart
		};
	}
	
	#endregion
}
}
