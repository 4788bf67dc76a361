using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// Career results: the money and XP earned, with restart, home and next, which goes back to
	/// the mission selection.
	/// </summary>
	public class GeneralGameOverMenu : GameOverMenu
	{
		public Button ButtonNext;
		public Button ButtonRestart;
		public Button ButtonHome;

		public TextMesh TextMoney;
		public TextMesh TextXP;

		// The bar base.Awake made (the newest bar); it sits beside the kept menus, so leaving hides it.
		private PlayerProfileBar profileBar;

		protected override void Awake()
		{
			base.Awake();
			profileBar = PlayerProfileBar.Instance;

			ButtonNext.OnClicked += OnButtonNextClicked;
			ButtonRestart.OnClicked += OnButtonRestartClicked;
			ButtonHome.OnClicked += OnButtonHomeClicked;
		}

		public override void OnStacked()
		{
			base.OnStacked();

			var rewards = gameMode.Rewards;
			TextMoney.text = (rewards.CrashMoney + rewards.CompletionMoney).ToString();
			TextXP.text = rewards.XPGained.ToString();
		}

		public override void OnUnstacked()
		{
			profileBar.gameObject.SetActive(false);
		}

		private void OnButtonNextClicked(GuiComponent sender)
		{
			AwesomeCore.Instance.LoadMainMenu();
			SafeActivateMenu<MissionSelectMenu>();
		}
	}
}
