/*
 * First tutorial step, tied to the main menu: it points a tooltip at the start button and, when
 * the step leaves its menu, hands over to the mission selection step. If the mission select menu
 * exists, entering also turns off its automatic first-slot selection, so the next step can steer
 * the selection itself.
 */
using RenviRel.Gui.Menus;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
public class Step1Intro : TutorialStep
{
	public Step1Intro() : base(typeof(RenviRel.Gui.Menus.OcMainMenu)) {}
	
	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		RenviRel.Gui.Menus.OcMainMenu mainMenu = GetMenu<RenviRel.Gui.Menus.OcMainMenu>();
		// Besides the start button, the sound toggle is also returned, so it stays in the
		// interactable set.
		return new ZalvaTor.Gui.Components.GuiComponent[2] {mainMenu.ButtonStart, mainMenu.SoundToggle};
	}
	
	#region TutorialStep implementation
	
	private RenviRel.Gui.Menus.OcMainMenu mainMenu;
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		RenviRel.Gui.Menus.MissionSelectMenu missionSelectMenu = ZalvaTor.Core.Managers.Manager<ZalvaTor.Gui.Menu.MenuManager>.Instance.GetMenu<RenviRel.Gui.Menus.MissionSelectMenu>();
		if (missionSelectMenu != null)
		{
			//Is usefull if we come here after restart tutorial!
			missionSelectMenu.AutoSelectFirstSlot = false;
		}
		
		mainMenu = GetMenu<RenviRel.Gui.Menus.OcMainMenu>();
		
		string text = "Press the START-button to\nbegin.";
		TutorialManager.ShowToolTip(text, mainMenu.ButtonStart, new Vector2(0.99f, 0.65f), new Vector3(1f, 0.5f));
	}
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		
		TutorialManager.SetStep(new Step2MissionSelect());
	}
	
	#endregion
}
}
