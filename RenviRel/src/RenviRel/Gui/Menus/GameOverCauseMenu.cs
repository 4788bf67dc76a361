/*
 * Uses the derby game mode's game over cause to choose between closing at once and showing the
 * rear-wheels-gone notice for three seconds before closing. OnClosed is raised when the menu
 * leaves the stack, so the caller can continue after either path.
 */
using RenviRel.Gameplay.GameModes.Derby;
using System;
using System.Collections;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Menu;
using RenviRel.Ads;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorial;

namespace RenviRel.Gui.Menus
{

	public class GameOverCauseMenu : ZalvaTor.Gui.Menu.Menu
	{

		public Action OnClosed;

		public UnityEngine.Transform CauseRearWheelsGone;

		public override void OnStacked()
		{
			// The current game mode must be a DerbyGameMode; otherwise the cast yields null and
			// the next line throws.
			var gameMode = Manager<GameModeManager>.Instance.GameMode as DerbyGameMode;
			var gameOverCause = gameMode.GameOverCause;
			UnityEngine.Debug.Log("Game over cause: " + gameOverCause);
			switch (gameOverCause)
			{
				case GameOverCause.None:
				case GameOverCause.PlayerWrecked:
					Manager<MenuManager>.Instance.DeactivateMenu();
					break;
				case GameOverCause.PlayerRearWheelsGone:
					ShowRearWheelsGone();
					break;
			}
		}

		public override void OnUnstacked()
		{
			if (OnClosed != null)
				OnClosed();
		}

		private void ShowRearWheelsGone()
		{
			CauseRearWheelsGone.gameObject.SetActive(true);
			StartDelayedClose();
		}

		private void StartDelayedClose()
		{
			StartCoroutine(UpdateDelayedClose());
		}

		private IEnumerator UpdateDelayedClose()
		{
			yield return new UnityEngine.WaitForSeconds(3f);
			Manager<MenuManager>.Instance.DeactivateMenu();
		}

	}

}
