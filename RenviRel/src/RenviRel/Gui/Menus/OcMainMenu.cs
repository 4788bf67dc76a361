/*
 * Runs the main menu: Awake wires each button to a handler and adjusts the layout from billing
 * support and remote config, and the handlers open other menus, the ad and shop flows,
 * game-service sign-in, the leaderboard, or an external multiplayer link. OnEnable and OnDisable
 * act as a pair. They switch the audio of cars in a running derby, show or hide the shared profile
 * bar, and subscribe or unsubscribe from purchase completion so the remove-ads button stays
 * current. The "new" badges for endless and multiplayer are stored as PlayerPrefs flags and hidden
 * once the matching button is used. Endless and highscores can both go through authentication,
 * whose callbacks continue to the garage or the leaderboard.
 */
using ZalvaTor.Audio;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Ads;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Components.TouchInputModeSelector;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Management;
using RenviRel.Management.Tutorial;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using RenviRel.Social;
using RenviRel.Tools;
using UnityEngine;
using RenviRel.Gui.MessageBox;

namespace RenviRel.Gui.Menus
{
	public class OcMainMenu : Menu
	{
		/// <summary>
		/// Config key read by multiplayerUrl; an empty value keeps the multiplayer button hidden.
		/// </summary>
		private const string multiplayerUrlSettingName = "url_multiplayer";
		
		public Button ButtonGarage;
		public Button ButtonMoreGames;
		public Button ButtonStart;
		public Button ButtonEndless;
		public Button ButtonSettings;
		public Button ButtonGameService;
		public Button ButtonRemoveAds;
		public Button ButtonMultiplayer;
		
		public SoundToggle SoundToggle;
		public PlayerProfileBar PlayerProfileBar;
		public Sprite SpriteProfileBar;
		public TouchInputModeSelector TouchInputModeSelector;
		public SpriteRenderer Logo;
		public GameObject NewNotificationEndless;
		public GameObject NewNotificationMultiplayer;
		public TextMesh TextVersion;
		public TextMesh TextRemoveAdsExtraCoins;
		public Transform SmallPlayerProfileBarRoot;
		public Transform ShopButtonRoot;

		public RemoveAdsMessageBoxContent RemoveAdsMessageBoxContent;
		public CurrencyProduct RemoveAdsProduct;

		private bool isShuttingDown;
		
		/// <summary>
		/// Read from config on every access, falling back to an empty string when the key is
		/// absent.
		/// </summary>
		private string multiplayerUrl { get { return SfLibUserData.GetConfig(multiplayerUrlSettingName, string.Empty); } }
		
		/// <summary>
		/// Made the current mission by ShowGarageForEndlessGameMode before the garage opens.
		/// </summary>
		public DerbyMission EndlessMission;

		/// <summary>
		/// Only takes effect in the editor, where it shows the multiplayer button even without a
		/// configured URL.
		/// </summary>
		public bool TestShowMultiplayerButton;

		private string ppKeyEndlessClicked = "MAINMENU_ENDLESS_CLICKED";
		/// <summary>
		/// Stored as 1 or 0. A missing key reads as 0, so the badge shows on first launch. Save
		/// runs on each set so the flag persists right away.
		/// </summary>
		private bool HasEndlessBeenClicked {
			get { return PlayerPrefs.GetInt(ppKeyEndlessClicked) == 1; }
			set { PlayerPrefs.SetInt(ppKeyEndlessClicked, value ? 1 : 0); PlayerPrefs.Save(); }
		}
		
		private string ppKeyMultiplayerClicked = "MAINMENU_MULTIPLAYER_CLICKED";
		private bool HasMultiplayerBeenClicked {
			get { return PlayerPrefs.GetInt(ppKeyMultiplayerClicked) == 1; }
			set { PlayerPrefs.SetInt(ppKeyMultiplayerClicked, value ? 1 : 0); PlayerPrefs.Save(); }
		}
		
		#region Unity Methods / Instance Management
		
		private void Awake()
		{
			// Register the button events

			ButtonGarage.OnClicked += OnButtonGarageClicked;
			ButtonMoreGames.OnClicked += OnButtonMoreGamesClicked;
			ButtonStart.OnClicked += OnButtonStartClicked;
			ButtonEndless.OnClicked += OnButtonEndlessClicked;
			ButtonSettings.OnClicked += OnButtonSettingsClicked;
			ButtonGameService.OnClicked += OnButtonGameServiceClicked;
			ButtonRemoveAds.OnClicked += OnButtonRemoveAdsClicked;

			// Each badge stays visible until its button has been used once.
			NewNotificationEndless.gameObject.SetActive(!HasEndlessBeenClicked);
			NewNotificationMultiplayer.gameObject.SetActive(!HasMultiplayerBeenClicked);

			var shopManager = Manager<ShopManager>.Instance; 
			
			// Without billing, the shop button is hidden and the small profile bar is centred at x
			// 0. The garage button moves to y 0.39, and Refresh applies its new screen position.
			if (!shopManager.IsBillingEnabled()) {
				ShopButtonRoot.gameObject.SetActive(false);
			
				var pos = SmallPlayerProfileBarRoot.localPosition;
				pos.x = 0;
				SmallPlayerProfileBarRoot.localPosition = pos;
				
				ButtonGarage.screenPosition.y = 0.39f;
				ButtonGarage.Refresh();
			} 
			
			// The version text is only replaced when a Sparrow instance exists.
			var sparrow = Sparrow.GetInstance();
			
			if (sparrow != null) {
				TextVersion.text = string.Format("v {0}", sparrow.GetAppVersion());
			}
			
			// && binds tighter than ||, so the button shows when a URL is configured, or in the
			// editor with TestShowMultiplayerButton set.
			ButtonMultiplayer.gameObject.SetActive(multiplayerUrl.Length > 0 || Application.isEditor && TestShowMultiplayerButton);
			ButtonMultiplayer.OnClicked += OnButtonMultiplayerClicked;
			
			// The label shows the remove-ads product's DollarAmount.
			TextRemoveAdsExtraCoins.text = RemoveAdsProduct.DollarAmount.ToString();
		}

		private void Start()
		{
		
		}

		/// <summary>
		/// Runs on each push onto the menu stack. The tutorial intro is shown first, so the refresh
		/// sees the new tutorial state that gates the remove-ads button.
		/// </summary>
		public override void OnStacked()
		{
			var tutorialManager = Manager<TutorialManager>.Instance;
			tutorialManager.ShowTutorialIntro();
			
			RefreshRemoveAdsButton();
		}

		private void Update()
		{
			var tutorialManager = Manager<TutorialManager>.Instance;

			// Escape is ignored while a tutorial runs. With Sparrow, quitting asks for a
			// more-games screen only when platform ads and cross promotions are on and ads were
			// not removed; without Sparrow the app quits directly.
			if (Input.GetKeyDown(KeyCode.Escape) && !tutorialManager.IsTutorialActive)
			{
				var sparrow = Sparrow.GetInstance();

				if (sparrow)
				{
					var adManager = Manager<AdManager>.Instance;
					
					var showMoreGames = adManager.AdsEnabledForPlatform &&
						adManager.CrossPromotionsEnabled &&
						!adManager.AdsRemoved;
					
					sparrow.Quit(showMoreGames);
				}
				else
				{
					Application.Quit();
				}
			}
		}

		private void OnEnable () {
			// Makes this menu's bar the static PlayerProfileBar.Instance, then hides it while the
			// main menu is shown; OnDisable shows it again.
			PlayerProfileBar.AssignInstance();
			PlayerProfileBar.gameObject.SetActive(false);
			
			var startScale = Vector3.one * 1.6f;
			// The button scale pulses between 1.6 and 1.44 (1.6 × 0.9) with no end time.
			var targetScale = startScale * 0.9f;
			StartCoroutine(MotionTools.Pulsate(1f, float.PositiveInfinity, (t) => {
				ButtonRemoveAds.transform.localScale = Vector3.Lerp(startScale, targetScale, t);
			}));
			
			SetCarsAudioEnabled(true);
			
			var shopManager = Manager<ShopManager>.Instance;
			// Paired with the removal in OnDisable, so a completed purchase can hide the
			// remove-ads button at once.
			shopManager.OnInAppPurchaseCompleted += OnInAppPurchaseCompleted;
			
			RefreshRemoveAdsButton();
		}

		private void OnDisable()
		{
			// Don't do stuff when the app is closing, because the managers will be destroyed before this event is called.
			if (isShuttingDown) return;
			
			PlayerProfileBar.gameObject.SetActive(true);
			SetCarsAudioEnabled(false);
			
			var shopManager = Manager<ShopManager>.Instance;
			shopManager.OnInAppPurchaseCompleted -= OnInAppPurchaseCompleted;
		}

		private void OnApplicationQuit()
		{
			isShuttingDown = true;
		}

		#endregion

		#region Event Subscriptions

		void OnInAppPurchaseCompleted(VirtualProduct virtualProduct)
		{
			RefreshRemoveAdsButton();
		}

		#endregion

		private void RefreshRemoveAdsButton()
		{
			var adManager = Manager<AdManager>.Instance;
			var shopManager = Manager<ShopManager>.Instance;
			var tutorialManager = Manager<TutorialManager>.Instance;
			
			// Hidden when ads are already removed, billing is off, or the tutorial or its intro
			// prompt is active.
			ButtonRemoveAds.gameObject.SetActive(!adManager.AdsRemoved && shopManager.IsBillingEnabled() && !tutorialManager.IsTutorialActive && !tutorialManager.IsIntroPromptActive);
		}

		private void SetCarsAudioEnabled(bool enabled)
		{
			var gameMode = Manager<GameModeManager>.Instance;
			// Only a derby game mode has cars to switch; null entries in SpawnedCars are skipped.
			var derby = gameMode.GameMode as DerbyGameMode;
			
			if (derby != null)
			{
				for (var i = 0; i < derby.SpawnedCars.Count; i++)
				{
					var car = derby.SpawnedCars[i];
					// Skips cars that have been destroyed.
					if (car == null) continue;
					car.VehicleAudio.SetAudioEnabled(enabled);
				}
			}
		}

		#region Button Events

		private void OnButtonGarageClicked (GuiComponent sender) {
			var manager = Manager<MenuManager>.Instance;
			manager.ActivateMenu<CarSelectionMenu>();
		}
		
		private void OnButtonShopClicked (GuiComponent sender) {
			var manager = Manager<MenuManager>.Instance;
			manager.ActivateMenu<ShopMenu>();
		}
		
		private void OnButtonMoreGamesClicked (GuiComponent sender) {
			var adManager = Manager<AdManager>.Instance;
			adManager.ShowMoreGames();
		}
		
		private void OnButtonStartClicked (GuiComponent sender) {
			var manager = Manager<MenuManager>.Instance;
			manager.ActivateMenu<MissionSelectMenu>();
		}

		private void OnButtonSettingsClicked (GuiComponent sender) {
			TouchInputModeSelector.Toggle();
		}

		private void OnButtonGameServiceClicked (GuiComponent sender)
		{
			var gsm = Manager<GameServiceManager>.Instance;
			var gameService = gsm.GameService;

			// With no service, only a warning is logged. A signed-out player is authenticated
			// first and continues in HighscoreAuthFinished.
			if (gameService != null)
			{
				if (!gameService.IsSignedIn)
				{
					gameService.Authenticate(HighscoreAuthFinished);
				}
				else
				{
					ShowHighscoresImmediate();
				}
			}
			else
			{
				Debug.LogWarning(
					"No GameService available for this platform."
				);
			}
		}

		public void OnButtonRemoveAdsClicked (GuiComponent sender)
		{
			// The product is attached to the box; the purchase starts only when Yes is clicked.
			var messageBox =  MessageBox.MessageBox.Show(RemoveAdsMessageBoxContent);
			messageBox.SetProduct(RemoveAdsProduct);

			messageBox.OnYesClicked += () => RemoveAdsProduct.Buy();
		}

		private void OnButtonEndlessClicked (GuiComponent sender)
		{
			var gsm = Manager<GameServiceManager>.Instance;
			var gameService = gsm.GameService;
			
			// Sign-in is offered only when a service exists and the player is signed out. Yes
			// authenticates and continues in EndlessAuthFinished, and No goes straight to the
			// garage. The smaller character size fits the three-line message.
			if (gameService != null && !gameService.IsSignedIn) {
				var serviceName = gameService.ScreenName;
				var messageBox = MessageBox.MessageBox.Show("Would you like to sign in\nto " + serviceName + " to upload\nyour highscores?", DefaultMessageBoxContent.MessageBoxOptions.YesNo);
				messageBox.TextMessage.characterSize = 0.09f;

				messageBox.OnYesClicked += () => gsm.GameService.Authenticate(EndlessAuthFinished);
				messageBox.OnNoClicked += ShowGarageForEndlessGameMode;
			} else {
				ShowGarageForEndlessGameMode();
			}
		}

		private void OnButtonMultiplayerClicked(GuiComponent sender)
		{
			// Clears the badge for good, then opens the configured URL.
			HasMultiplayerBeenClicked = true;
			NewNotificationMultiplayer.gameObject.SetActive(false);
			
			Application.OpenURL(multiplayerUrl);
		}

		private void ShowGarageForEndlessGameMode ()
		{
			HasEndlessBeenClicked = true;
			NewNotificationEndless.gameObject.SetActive(false);
			
			// The garage opens with the endless mission set, its Next button visible and the
			// Endless header.
			MissionManager.Mission = EndlessMission;
			var garageMenu = Manager<MenuManager>.Instance.ActivateMenu<CarSelectionMenu>();
			garageMenu.SetNextButtonVisible(true);
			garageMenu.SetHeaderType(CarSelectionMenu.HeaderType.Endless);
		}

		#endregion

		private void ShowHighscoresImmediate ()
		{
			var gsm = Manager<GameServiceManager>.Instance;
			if (gsm.GameService != null)
			{
				// Always opens the same fixed leaderboard id.
				gsm.GameService.ShowLeaderboard("ENDLESS_LEVEL_1");
			}
		}

		/// <summary>
		/// Context-menu entries for triggering the failed-sign-in paths from the inspector.
		/// </summary>
		[ContextMenu("Test sign in fail endless")]
		void TestSignInFailedEndless() {
			EndlessAuthFinished(false);
		}
		
		[ContextMenu("Test sign in fail highscore")]
		void TestSignInFailedHighscores() {
			HighscoreAuthFinished(false);
		}

		/// <summary>
		/// Both outcomes can reach the garage: after success, once the OK box closes; after
		/// failure, only when Yes is clicked in the login-failed box.
		/// </summary>
		void EndlessAuthFinished(bool wasSuccessful)
		{
			if (wasSuccessful)
			{
				var messageBox = MessageBox.MessageBox.Show("Successfully signed in!", DefaultMessageBoxContent.MessageBoxOptions.OK);
				messageBox.OnClosed += ShowGarageForEndlessGameMode;
			}
			else
			{
				var messageBox = MessageBox.MessageBox.ShowGameServiceLoginFailed();
				messageBox.OnYesClicked += ShowGarageForEndlessGameMode;
			}
		}

		void HighscoreAuthFinished (bool wasSuccessful)
		{
			if (wasSuccessful)
			{
				ShowHighscoresImmediate();
			}
			else
			{
				// On failure, only the login-failed box is shown with false, and no follow-up is
				// attached.
				MessageBox.MessageBox.ShowGameServiceLoginFailed(false);
			}
		}
	}
}
