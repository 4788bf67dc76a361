/*
 * Game over screen for derby modes. Awake builds a player profile bar and, outside the tutorial, a
 * rewarded ad button. Each time the menu is stacked, it shows a level-up reward message box if one
 * was earned, then a game over ad. The restart, home and SafeActivateMenu members are protected
 * helpers that derived menus wire to their own buttons.
 */
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Ads;
using RenviRel.Gameplay;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Components;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorial;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	public class GameOverMenu : ZalvaTor.Gui.Menu.Menu
	{
		public PlayerProfileBar PlayerProfileBar;
		private PlayerProfileBar playerProfileBarInst;
		public Sprite PlayerProfileBarSprite;

		public Transform RewardedAdButtonRoot;
		private ZalvaTor.Gui.Components.Button rewardedAdButton;
		public RewardedAdButton RewardedAdButtonPrefab;

		protected DerbyGameMode gameMode;
		public XPRewardMessageBoxContent XPRewardMessageBoxContent;
		private XPRewardMessageBoxContent xpRewardMessageBoxContentInst;


		protected virtual void Awake()
		{
			playerProfileBarInst = Instantiate(PlayerProfileBar);
			// The bar is parented to the menu manager's root rather than to this menu, and it
			// copies the prefab's local position.
			playerProfileBarInst.transform.parent = Manager<MenuManager>.Instance.MenuTransform;
			playerProfileBarInst.transform.localPosition = PlayerProfileBar.transform.localPosition;
			playerProfileBarInst.transform.localRotation = Quaternion.identity;
			playerProfileBarInst.SetTitleSprite(PlayerProfileBarSprite);
			// The bar stays hidden until OnStacked.
			playerProfileBarInst.gameObject.SetActive(false);

			if (RewardedAdButtonPrefab != null)
				RewardedAdButtonPrefab.gameObject.SetActive(false);

			ConfigureRewardedAdButton();
		}

		private void ConfigureRewardedAdButton()
		{
			if (RewardedAdButtonPrefab == null)
				return;

			var tutorialManager = Manager<TutorialManager>.Instance;
			// No rewarded ad button is created while a tutorial runs.
			if (tutorialManager.IsTutorialActive)
				return;

			rewardedAdButton = Instantiate(RewardedAdButtonPrefab);
			rewardedAdButton.transform.parent = RewardedAdButtonRoot;
			rewardedAdButton.transform.localPosition = Vector3.zero;
			rewardedAdButton.transform.localRotation = Quaternion.identity;
			rewardedAdButton.transform.localScale = Vector3.one * 1.1f;
		}

		public override void OnStacked()
		{

			gameMode = Manager<GameModeManager>.Instance.GameMode as DerbyGameMode;
			var playerRewards = gameMode.Rewards;

			playerProfileBarInst.gameObject.SetActive(true);

			if (playerRewards.ReceivedLevelUpReward)
			{
				var nextLevel = Manager<PlayerProfileManager>.Instance.GetNextLevelForReward();
				xpRewardMessageBoxContentInst = RenviRel.Gui.MessageBox.MessageBox.Show<XPRewardMessageBoxContent>(XPRewardMessageBoxContent);
				// Below level 100 the box also receives the next reward level; at 100 and above,
				// the overload without it is used.
				if (playerRewards.RewardLevel < 100)
				{
					xpRewardMessageBoxContentInst.Show(playerRewards.RewardLevel, nextLevel, playerRewards.VCGained);
				}
				else
				{
					xpRewardMessageBoxContentInst.Show(playerRewards.RewardLevel, playerRewards.VCGained);
				}
			}

			var adManager = Manager<AdManager>.Instance;
			adManager.ShowGameOverAd();
		}

		protected void OnButtonRestartClicked(GuiComponent sender)
		{
			// Restart replays the mission that was just completed.
			MissionManager.Mission = MissionManager.CompletedMission;
			AwesomeCore.Instance.RestartLevel();
		}

		protected void OnButtonHomeClicked(GuiComponent sender)
		{
			AwesomeCore.Instance.LoadMainMenu();
		}

		protected T SafeActivateMenu<T>() where T : ZalvaTor.Gui.Menu.Menu
		{
			var messageBox = RenviRel.Gui.MessageBox.MessageBox.Instance;
			// An open message box, such as the level-up reward box, is closed before the new menu
			// is pushed.
			bool isMessageBoxActive = messageBox != null && messageBox.IsActive;
			if (isMessageBoxActive)
				messageBox.Close();

			return Manager<MenuManager>.Instance.ActivateMenu<T>();
		}
	}

}
