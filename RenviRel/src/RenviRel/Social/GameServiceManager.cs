/*
 * Picks one platform game service and keeps a lookup of leaderboards by local ID. On awake it
 * first indexes the Leaderboards array. Then, unless it runs in the editor with editor loading
 * turned off, it asks each prefab in GameServices whether it applies to the current platform and
 * instantiates the first match as a child. GameService instances call back through
 * GameServiceManager.Instance to turn leaderboard IDs into Leaderboard objects. GameService stays
 * null when nothing was loaded.
 */
using ZalvaTor.Core.Managers;
using RenviRel.Social.Services;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RenviRel.Social
{
    /// <summary>
    /// Responsible for loading the applicable game services for a given device,
    /// and proxying calls to the active service.
    /// </summary>
    public class GameServiceManager : Manager<GameServiceManager>
    {
        #region Variables
        /// <summary>
        /// Should the game service be loaded when in the Unity Editor?
        /// </summary>
        public bool LoadGameServiceInEditor;

        /// <summary>
        /// List of possible GameServices to choose from. These are selected using the GameService.AppliesToCurrentPlatform
        /// method.
        /// </summary>
        public List<GameService> GameServices;

        /// <summary>
        /// Null until SetGameService runs; it stays null in the editor with loading off, or when no
        /// prefab applies to the platform.
        /// </summary>
        private GameService gameService;
        /// <summary>
        /// Current instance of the active GameService.
        /// </summary>
        public GameService GameService
        {
            get
            {
                return gameService;
            }
        }

        /// <summary>
        /// Leaderboards available to the game. These are used for submitting scores via the GameService.
        /// </summary>
        public Leaderboard[] Leaderboards;

        /// <summary>
        /// Dictionary of Leaderboard's by their LocalID.
        /// </summary>
        private Dictionary<string, Leaderboard> leaderboardsByLocalID;
        #endregion

        #region Init
        /// <summary>
        /// Leaderboards are cached first so lookups work as soon as the new service's Awake runs,
        /// which Instantiate triggers immediately.
        /// </summary>
        protected override void AwakeManager()
        {
            CacheLeaderboards();

            LoadGameService();
        }


        /// <summary>
        /// Instanitates the current game service given the supplied list.
        /// </summary>
        private void LoadGameService()
        {
            // After this early return GameService is null, and callers must handle that.
            if(Application.isEditor && this.LoadGameServiceInEditor == false)
            {
                Debug.Log("Skipping GameService loading because the game was started from the Unity Editor.");
                return;
            }

            List<GameService> supportedServices = new List<GameService>();
            //Compile list of supported game services
            for(int i = 0; i < GameServices.Count; i++)
            {
                GameService gameServicePrefab = GameServices[i];
                // Called on the prefab asset, not on an instance, so the check cannot rely on
                // instance state.
                if(gameServicePrefab.AppliesToCurrentPlatform())
                {
                    supportedServices.Add(gameServicePrefab);
                }
            }

            if(supportedServices.Count > 0)
            {
                // List order decides: if A and B both apply, the warning lists both and A is used.
                GameService firsGameService = supportedServices[0];

                //More than one service is available for this platform. This indicates some sort of configuration error and should be noted.
                if (supportedServices.Count > 1)
                {
                    StringBuilder sbuilder = new StringBuilder("More than one GameService was found for this platform. Services found: \n");
                    for(int i = 0; i < supportedServices.Count; i++)
                    {
                        GameService gameService = supportedServices[i];
                        sbuilder.Append("-");
                        sbuilder.AppendLine(gameService.ScreenName);
                    }
                    sbuilder.AppendLine("\nUsing the firstServicePrefab GameService: " + firsGameService.ScreenName);

                    Debug.LogWarning(sbuilder.ToString());
                }

                SetGameService(firsGameService);
            }
            else
            {
                Debug.LogWarning("Unable to find a GameService for current platform.");
            }
        }

        /// <summary>
        /// Instantiaties a game service prefab and attaches it to the GameServiceManager. Sets the
        /// GameServiceManager.GameService property.
        /// </summary>
        /// <param name="gameServicePrefab"></param>
        private void SetGameService(GameService gameServicePrefab)
        {
            // Instantiate clones the prefab, so the manager holds the copy, not the asset.
            this.gameService = GameObject.Instantiate<GameService>(gameServicePrefab);
            
            //Use transform has parent because game services are persistent as well
            this.gameService.transform.parent = this.transform;
        }

        /// <summary>
        /// Caches leaderboards by their ID in the leaderboardsByLocalID dictionary.
        /// </summary>
        private void CacheLeaderboards()
        {
            this.leaderboardsByLocalID = new Dictionary<string, Leaderboard>();

            for(int i = 0; i < Leaderboards.Length; i++)
            {
                Leaderboard leaderboard = Leaderboards[i];
                // Duplicate LocalIDs overwrite silently; the last leaderboard in the array wins.
                leaderboardsByLocalID[leaderboard.LocalID] = leaderboard;
            }
        }
        #endregion

        /// <summary>
        /// Returns a Leaderboard by ID, or null if not found.
        /// </summary>
        /// <param name="leaderboardID"></param>
        /// <returns></returns>
        public Leaderboard GetLeaderboard(string leaderboardID)
        {
            Leaderboard leaderboard;
            // An unknown ID gives null; the GameService helpers then do nothing or report false.
            if(this.leaderboardsByLocalID.TryGetValue(leaderboardID, out leaderboard))
            {
                return leaderboard;
            }

            return null;
        }
    }
}
