/*
 * Handles the transition into the end position menu. Until that menu is entered, Update keeps the
 * blockade off and hardware buttons on so the player can reach it. Entering sets menuEntered,
 * disables hardware buttons and re-enables the blockade, leaving only the next button
 * interactable. Leaving the menu advances to the game over step.
 */
using RenviRel.Gui.Menus;
using RenviRel.Gameplay.GameModes.Derby;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui;

namespace RenviRel.Management.Tutorial.Steps
{
public class Step6EndPosition : TutorialStep
{
	bool menuEntered = false;
	
	public Step6EndPosition() : base(typeof(RenviRel.Gui.Menus.EndPositionMenu)) {}

	#region TutorialStep implementation
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step7GameOver());
	}
	
	public override void Update()
	{
		if (!menuEntered && TutorialManager.IsGuiBlockadeEnabled)
		{
			TutorialManager.SetBlockadeEnabled(false);
		}
		
		//Enable hardware back button otherwise the player can't leave the menu if he's inside
		MenuManager menuManager = Manager<MenuManager>.Instance;
		if (menuManager != null && !menuEntered)
		{
			menuManager.UseHardwareButtons = true;
		}
	}
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		
		// Once this is true, Update stops undoing the hardware-button and blockade settings made
		// below.
		menuEntered = true;
		
		Manager<MenuManager>.Instance.UseHardwareButtons = false;
		
		TutorialManager.SetBlockadeEnabled(true);
	}

	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		EndPositionMenu epm = GetMenu<EndPositionMenu>();
		return new ZalvaTor.Gui.Components.GuiComponent[1] { epm.ButtonNext };
	}
	#endregion
}
}
