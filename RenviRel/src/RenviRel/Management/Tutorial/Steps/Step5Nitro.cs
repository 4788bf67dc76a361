/*
 * Covers the derby race itself, where the GUI blockade is kept off. The constructor turns the
 * blockade off, and every Update turns it off again and switches hardware buttons on. The step
 * counts as in context once a derby game mode is running past its countdown. It stops matching
 * when the end position menu is activated, and leaving then hands over to the end position step.
 */
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.BoostShop;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
public class Step5Nitro : TutorialStep
{
	private bool pauseButtonDisabled = false;
	private bool endMenuOpened = false;
	
	public Step5Nitro() : base(typeof(RenviRel.Gui.Menus.BoostShop.BoostShopMenu))
	{
		Manager<TutorialManager>.Instance.SetBlockadeEnabled(false);
	}

	#region TutorialStep implementation
	
	public override void Update()
	{
		//Enable hardware back button otherwise the player can't jump into the end menu after he crashes
		MenuManager menuManager = Manager<MenuManager>.Instance;
		if (menuManager != null)
		{
			menuManager.UseHardwareButtons = true;
		}
		
		if (TutorialManager.IsGuiBlockadeEnabled)
		{
			TutorialManager.SetBlockadeEnabled(false);
		}
	}
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
	}
	
	public override ZalvaTor.Gui.Components.GuiComponent[] GetInteractableComponents()
	{
		// Returns null rather than a component list; the blockade stays off throughout this step.
		return null;
	}
	
	public override bool IsInCorrectContext ()
	{
		// Once the end position menu has been activated, this stays false for the rest of the
		// step.
		if (endMenuOpened) return false;
		
		GameModeManager gameModeManager = Manager<GameModeManager>.Instance;
		if (gameModeManager == null) return false;
		
		DerbyGameMode derbyGameMode = gameModeManager.GameMode as DerbyGameMode;
		if (derbyGameMode == null) return false;
		
		// Without a countdown the step matches at once; with a countdown, it matches only after
		// the countdown finishes.
		return !derbyGameMode.UseCountdown || derbyGameMode.IsCountdownFinished;
	}
	
	public override void OnMenuActivated (Menu menu)
	{
		if (menu is EndPositionMenu)
		{
			endMenuOpened = true;
		}
	}
	
	public override void OnLeftContext()
	{
		TutorialManager.SetStep(new Step6EndPosition());
	}
	
	#endregion
}
}
