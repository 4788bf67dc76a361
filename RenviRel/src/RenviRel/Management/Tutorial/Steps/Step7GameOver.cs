/*
 * Drives the game over screen. Entering disables automatic first-slot selection on the mission
 * select menu when that menu exists, and points a tooltip at the next button, the only
 * interactable control. While this step is active, Update closes the XP reward message box
 * whenever it is showing. Leaving the menu advances to the second mission selection step.
 */
using RenviRel.Gui.Menus;
using RenviRel.Gui.MessageBox;
using RenviRel.Gui.Menus.MessageBox.Contents;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using RenviRel.Gameplay;
using UnityEngine;
using RenviRel.Gameplay.GameModes;
using RenviRel.Management.Statistics;
using RenviRel.Gameplay.Missions;


namespace RenviRel.Management.Tutorial.Steps
{
public class Step7GameOver : TutorialStep
{
	public Step7GameOver() : base(typeof(GeneralGameOverMenu)) {}
	
	#region TutorialStep implementation
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step8MissionSelect());
	}
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		MissionSelectMenu missionSelectMenu = Manager<MenuManager>.Instance.GetMenu<RenviRel.Gui.Menus.MissionSelectMenu>();
		if (missionSelectMenu != null)
		{
			//Is usefull if we come here after restart tutorial!
			missionSelectMenu.AutoSelectFirstSlot = false;
		}
		
		GeneralGameOverMenu generalGameOverMenu = GetMenu<GeneralGameOverMenu>();

		string text = "Well done, you earned some cash.\nNow let's spend it on some\ntruck upgrades. Press here.";
		TutorialManager.ShowToolTip(text, generalGameOverMenu.ButtonNext, new Vector2(0.5f, 0.45f), new Vector2(0.5f, 0f));
	}	
	
	public override void Update()
	{
		//force the xp reward to be closed
		MessageBox messageBox = MessageBox.Instance;
		// This is checked every frame, so a reward box that opens after entering is closed as soon
		// as it becomes active; message boxes with other contents are left open.
		if (messageBox != null && messageBox.IsActive && messageBox.MessageBoxContent is Gui.Menus.MessageBox.Contents.XPRewardMessageBoxContent)
		{
			messageBox.Close();
		}
	}
	
	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		RenviRel.Gui.Menus.GeneralGameOverMenu generalGameOverMenu = GetMenu<RenviRel.Gui.Menus.GeneralGameOverMenu>();
		return new ZalvaTor.Gui.Components.GuiComponent[1] {generalGameOverMenu.ButtonNext};
	}
	#endregion
}
}
