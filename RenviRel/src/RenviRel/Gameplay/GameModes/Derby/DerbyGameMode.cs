using System.Collections;
using System.Collections.Generic;
using RenviRel.Cars.DerbyCar;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Menus;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using UnityEngine;

namespace RenviRel.Gameplay.GameModes.Derby
{
    /// <summary>
    /// A derby in the arena. The player's car spawns at the first spawn point and the mission's
    /// opponents (cars from the car database) at the others. Cars are ranked as they are wrecked, the
    /// last one standing first; the derby finishes when the player is out or one car remains. Then the
    /// rewards are credited and GameOverCauseMenu is stacked, followed by EndPositionMenu.
    /// </summary>
    public class DerbyGameMode : GameMode
    {
        #region Fields
        public Transform[] SpawnPoints;
        public bool UseCountdown = true;
        public float CountdownDuration = 3f;

        /// <summary>
        /// Dollars for each opponent wrecked before the player.
        /// </summary>
        public int CrashMoneyPerWreck = 100;
        /// <summary>
        /// Dollars and XP by the player's final place (index 0 is first); places beyond get none.
        /// </summary>
        public int[] CompletionMoney = { 1000, 500, 250 };
        public int[] CompletionXP = { 100, 50, 25 };

        /// <summary>
        /// In the order the cars went out of the derby.
        /// </summary>
        private List<AdvancedCar> wreckedCars = new List<AdvancedCar>();
        #endregion

        #region Properties
        public List<AdvancedCar> SpawnedCars { get; private set; }
        public AdvancedCar PlayerCar { get; private set; }
        public bool IsCountdownFinished { get; private set; }
        public bool HasFinished { get; private set; }
        public GameOverCause GameOverCause { get; private set; }
        public PlayerRewards Rewards { get; private set; }
        #endregion

        private void Awake()
        {
            SpawnedCars = new List<AdvancedCar>();
            Manager<GameModeManager>.Instance.GameMode = this;
        }

        private void OnDestroy()
        {
            GameModeManager gameModeManager = Manager<GameModeManager>.Instance;
            if (gameModeManager.GameMode == this)
            {
                gameModeManager.GameMode = null;
            }
        }

        private void Start()
        {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            DerbyMission mission = (DerbyMission)MissionManager.Mission;

            PlayerCar = garageManager.SpawnPlayerCar(SpawnPoints[0]);
            if (mission.UseTrailer)
            {
                ((DerbyCar)PlayerCar).VehicleDamage.ConfigureTrailer(true, garageManager.SelectedTrailerSlot.Trailer.gameObject);
            }
            AddCar(PlayerCar);

            // Both rear wheels gone leaves the player unable to drive, which ends the derby. A wrecked car's wheels
            // break with it: that car is out as wrecked.
            PlayerCar.VehicleDamage.OnWheelBroken += (wheel, car) =>
            {
                if (!car.VehicleDamage.IsBroken && car.WheelData[car.WheelData.Count - 1].IsBroken && car.WheelData[car.WheelData.Count - 2].IsBroken)
                {
                    OnCarOut(car, GameOverCause.PlayerRearWheelsGone);
                }
            };

            List<AdvancedCar> cars = garageManager.CarDatabase.Cars;
            int opponents = Mathf.Min(mission.Opponents, SpawnPoints.Length - 1);
            for (int i = 1; i <= opponents; i++)
            {
                AddCar(garageManager.SpawnCar(cars[Random.Range(0, cars.Count)], SpawnPoints[i], new UpgradeLevels()));
            }

            if (UseCountdown)
            {
                StartCoroutine(Countdown());
            }
        }

        private IEnumerator Countdown()
        {
            yield return new WaitForSeconds(CountdownDuration);
            IsCountdownFinished = true;
        }

        private void AddCar(AdvancedCar car)
        {
            SpawnedCars.Add(car);
            car.VehicleDamage.OnBroken += damageInformation => OnCarOut(car, GameOverCause.PlayerWrecked);
        }

        /// <summary>
        /// Ranks the car; cause is the game over cause if it is the player's car.
        /// </summary>
        private void OnCarOut(AdvancedCar car, GameOverCause cause)
        {
            if (HasFinished || wreckedCars.Contains(car))
            {
                return;
            }

            wreckedCars.Add(car);
            if (car == PlayerCar)
            {
                GameOverCause = cause;
            }

            if (car == PlayerCar || wreckedCars.Count == SpawnedCars.Count - 1)
            {
                Finish();
            }
        }

        /// <summary>
        /// The 1-based final place: a car still standing is first.
        /// </summary>
        public int FindPositionInRankings(AdvancedCar car)
        {
            int index = wreckedCars.IndexOf(car);
            return index < 0 ? 1 : SpawnedCars.Count - index;
        }

        private void Finish()
        {
            HasFinished = true;

            int place = FindPositionInRankings(PlayerCar);
            Rewards = new PlayerRewards();
            Rewards.CrashMoney = CrashMoneyPerWreck * (SpawnedCars.Count - place);
            Rewards.CompletionMoney = place <= CompletionMoney.Length ? CompletionMoney[place - 1] : 0;
            Rewards.XPGained = place <= CompletionXP.Length ? CompletionXP[place - 1] : 0;

            PlayerProfile profile = PlayerProfile.Instance;
            int oldLevel = profile.Level;
            profile.Dollars += Rewards.CrashMoney + Rewards.CompletionMoney;
            profile.AddXP(Rewards.XPGained);
            foreach (PlayerProfileManager.LevelReward reward in Manager<PlayerProfileManager>.Instance.LevelRewards)
            {
                if (reward.Level > oldLevel && reward.Level <= profile.Level)
                {
                    Rewards.ReceivedLevelUpReward = true;
                    Rewards.RewardLevel = reward.Level;
                    Rewards.VCGained += reward.VC;
                }
            }
            profile.VCAmount += Rewards.VCGained;
            profile.Save();

            MissionManager.CompletedMission = MissionManager.Mission;

            // OnClosed is set before stacking: the menu closes at once when there is nothing to show.
            MenuManager menuManager = Manager<MenuManager>.Instance;
            GameOverCauseMenu gameOverCauseMenu = menuManager.GetMenu<GameOverCauseMenu>();
            gameOverCauseMenu.OnClosed = () =>
            {
                gameOverCauseMenu.OnClosed = null;
                menuManager.ActivateMenu<EndPositionMenu>();
            };
            menuManager.ActivateMenu(gameOverCauseMenu);
        }

        /// <summary>
        /// What the player earned in the derby.
        /// </summary>
        public class PlayerRewards
        {
            public int CrashMoney;
            public int CompletionMoney;
            public int XPGained;
            public int VCGained;
            public bool ReceivedLevelUpReward;
            public int RewardLevel;
        }
    }
}
