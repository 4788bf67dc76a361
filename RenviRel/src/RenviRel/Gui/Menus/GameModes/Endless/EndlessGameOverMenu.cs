/*
 * Shows the results of an endless derby run. Fill writes the rewards, wave and high score into
 * text, keeps the high score and attaches the button handlers. The game service button pulses from
 * each enable. Pressing it signs the player in if needed, submits the kept high score after a
 * successful sign-in, and opens the mission's leaderboard. The garage button opens car selection
 * with the endless header.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using RenviRel.Gui.Menus.Garage;
using UnityEngine;
using ZalvaTor.Gameplay.Mission;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gameplay.Missions;
using RenviRel.Social;
using RenviRel.Gui.MessageBox;
using RenviRel.Tools;

namespace RenviRel.Gui.Menus.GameModes.Endless {
    public class EndlessGameOverMenu : GameOverMenu {
        public Button ButtonRestart;
        public Button ButtonGarage;
        public Button ButtonMainMenu;
        public Button ButtonGameService;

        public TextMesh TextRewardCrashMoney;
        public TextMesh TextRewardWaveMoney;
        public TextMesh TextRewardXP;
        public TextMesh TextWaveReached;
        public TextMesh TextHighscore;

        /// <summary>
        /// Kept from Fill so it can be submitted after sign-in.
        /// </summary>
        int highscore;

        public void Fill(DerbyGameMode.PlayerRewards rewards, int waveReached, int highscore) {
            this.highscore = highscore;

            TextRewardCrashMoney.text = rewards.CrashMoney.ToString();
            TextRewardWaveMoney.text = rewards.CompletionMoney.ToString();
            TextRewardXP.text = rewards.XPGained.ToString();
            TextWaveReached.text = waveReached.ToString();
            TextHighscore.text = highscore.ToString();

            // Handlers are attached here, so Fill must run before the buttons respond. Each is
            // removed first, so filling the menu again after another run attaches it only once.
            ButtonRestart.OnClicked -= OnButtonRestartClicked;
            ButtonRestart.OnClicked += OnButtonRestartClicked;
            ButtonGarage.OnClicked -= OnButtonGarageClicked;
            ButtonGarage.OnClicked += OnButtonGarageClicked;
            ButtonMainMenu.OnClicked -= OnButtonHomeClicked;
            ButtonMainMenu.OnClicked += OnButtonHomeClicked;
            ButtonGameService.OnClicked -= OnButtonGameServiceClicked;
            ButtonGameService.OnClicked += OnButtonGameServiceClicked;
        }

        void OnEnable() {
            Vector3 targetScale = Vector3.one * 1.2f;
            // Vector3.Lerp clamps t, so the button scale stays between 1 and 1.2.
            StartCoroutine(MotionTools.Pulsate(1.0f, float.PositiveInfinity, (t) => {
                ButtonGameService.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
            }));
        }

        void OnButtonGarageClicked(GuiComponent sender) {
            // The returned menu then has its header set to the endless style.
            CarSelectionMenu carSelectionMenu = SafeActivateMenu<CarSelectionMenu>();
            carSelectionMenu.SetHeaderType(CarSelectionMenu.HeaderType.Endless);
        }

        /// <summary>
        /// Without a game service, only a warning is logged. A signed-out player goes through
        /// Authenticate, and its callback carries on from there. A signed-in player sees the
        /// leaderboard at once, and no score is submitted on that path.
        /// </summary>
        void OnButtonGameServiceClicked(GuiComponent sender) {
            GameServiceManager gameServiceManager = Manager<GameServiceManager>.Instance;
            global::RenviRel.Social.Services.GameService gameService = gameServiceManager.GameService;
            if (gameService == null) {
                Debug.LogWarning("Can't show leaderboard because no GameService is available.");
                return;
            }

            if (!gameService.IsSignedIn) {
                gameService.Authenticate(LeaderboardSignInCallback);
            }
            else {
                ShowLeaderboard();
            }
        }

        /// <summary>
        /// On success the score is submitted before the leaderboard opens. On failure the
        /// login-failed message is shown instead.
        /// </summary>
        void LeaderboardSignInCallback(bool wasSuccessful) {
            GameServiceManager gameServiceManager = Manager<GameServiceManager>.Instance;
            global::RenviRel.Social.Services.GameService gameService = gameServiceManager.GameService;

            if (wasSuccessful) {
                // Submit the new high score
                DerbyMission derbyMission = MissionManager.Mission as DerbyMission;
                gameService.SubmitScore(highscore, derbyMission.Leaderboard);

                // Show the leaderboard
                ShowLeaderboard();
            }
            else {
                global::RenviRel.Gui.MessageBox.MessageBox.ShowGameServiceLoginFailed(false);
            }
        }

        /// <summary>
        /// Checks again for a signed-in service, because both entry paths end here.
        /// </summary>
        void ShowLeaderboard() {
            GameServiceManager gameServiceManager = Manager<GameServiceManager>.Instance;
            global::RenviRel.Social.Services.GameService gameService = gameServiceManager.GameService;
            if (gameService == null || !gameService.IsSignedIn)
                return;

            DerbyMission derbyMission = MissionManager.Mission as DerbyMission;

            gameService.ShowLeaderboard(derbyMission.Leaderboard);
        }
    }
}
