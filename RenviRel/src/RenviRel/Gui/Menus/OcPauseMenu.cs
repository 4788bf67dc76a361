/*
 * Runs the in-race pause menu. While it is on the menu stack the game is paused and audio is
 * muted, and both are restored when it leaves. A slider adjusts steering sensitivity in the player
 * profile. Buttons resume, restart the mission, quit to the main menu (through a prompt during the
 * tutorial), or retire by breaking the player's car in a running derby.
 */
using ZalvaTor.Audio;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorial;
using UnityEngine;
using RenviRel.Gui.Components;

namespace RenviRel.Gui.Menus
{
	public class OcPauseMenu : Menu
	{
		#region Private variables

		public Button buttonResume;
		public Button buttonRestart;
		public Button buttonQuit;
		public Button buttonRetire;
		
		public Slider SensitivitySlider;
		
		#endregion

		#region Private methods
		#region Unity methods

		private void Awake () {
			buttonResume.OnClicked += OnResumeClicked;
			buttonRestart.OnClicked += OnRestartClicked;
			buttonQuit.OnClicked += OnQuitClicked;
			buttonRetire.OnClicked += OnRetireClicked;
			// The slider handlers are bound once for the component's lifetime and removed in
			// OnDestroy.
			BindEvents();
		}
		
		private void OnDestroy () {
			UnbindEvents();
		}

		private void BindEvents ()
		{
			SensitivitySlider.OnValueChanged += OnSensitivityChanged;
			SensitivitySlider.OnPressedUp += OnSensitivitySliderReleased;
		}

		private void UnbindEvents ()
		{
			SensitivitySlider.OnValueChanged -= OnSensitivityChanged;
			SensitivitySlider.OnPressedUp -= OnSensitivitySliderReleased;
		}
		
		#endregion
		#endregion

		private void OnSensitivityChanged(float newValue)
		{
			// Written to the profile on every change but saved only when the slider is released.
			PlayerProfile.Instance.SteerSensitivity = newValue;
		}

		private void OnSensitivitySliderReleased(GuiComponent slider)
		{
			PlayerProfile.Instance.Save();
		}

		private void OnRetireClicked (GuiComponent sender) {
			
			var gmm = Manager<GameModeManager>.Instance;
			var derby = gmm.GameMode as DerbyGameMode;
			
			// Retiring acts only in a derby that has not finished and still has a player car.
			if (derby == null || derby.HasFinished || derby.PlayerCar == null) {
				return;
			}
            
			var mm = Manager<MenuManager>.Instance;
			// The menu closes first; Break is called only while health is above zero.
			mm.DeactivateMenu();
			
			var damage = derby.PlayerCar.VehicleDamage;
			
			if (damage.Health > 0) {
				damage.Break();
			}
		}

		private void OnResumeClicked (GuiComponent sender) {
			// Unpauses explicitly; OnUnstacked also clears the pause when the menu leaves the
			// stack.
			AwesomeCore.Instance.IsPaused = false;
			var mm = Manager<MenuManager>.Instance;
			mm.DeactivateMenu();
		}
		
		private void OnRestartClicked (GuiComponent sender) {
			OcMissionManager.RestartMission(true);
		}

		private void OnQuitClicked (GuiComponent sender) {
			var tutorialManager = Manager<TutorialManager>.Instance;

			if (tutorialManager.IsTutorialActive)
			{
				// During the tutorial, quitting goes through the tutorial's own prompt instead of
				// leaving directly.
				tutorialManager.ShowQuitTutorialPrompt();
			}
			else
			{
				Quit();
			}
		}

		private void Quit () {
			AwesomeCore.Instance.LoadLevel("MainMenu");
		}
		
		private void OnEnable () {
			var gmm = Manager<GameModeManager>.Instance;
			
			var derby = gmm.GameMode as DerbyGameMode;
			if (derby != null) {
				// Retire shows only before the derby finishes and, when a countdown is used, after
				// it ends. Outside a derby its visibility is left unchanged.
				buttonRetire.gameObject.SetActive(!derby.HasFinished && (derby.UseCountdown ? derby.IsCountdownFinished : true));
			}
		}
		
		public override void OnStacked ()
		{
			var am = Manager<AudioManager>.Instance;
			am.Volume = 0f;
			AwesomeCore.Instance.IsPaused = true;

			var playerProfile = PlayerProfile.Instance;
			var steerSensitivity = playerProfile.SteerSensitivity;

			// The range 1 to 10 is set before Value, so the stored sensitivity is applied within
			// the new limits.
			SensitivitySlider.MinValue = 1f;
			SensitivitySlider.MaxValue = 10f;
			SensitivitySlider.Value = steerSensitivity;
		}
		
		public override void OnUnstacked ()
		{
			var am = Manager<AudioManager>.Instance;
			// Volume returns to 1 only if sound is enabled, otherwise it stays 0.
			am.Volume = am.SoundEnabled ? 1f : 0f;
			AwesomeCore.Instance.IsPaused = false;
		}
	}
}
