/*
 * Maps one game-wide leaderboard ID to a store-specific remote ID. GetRemoteID picks the remote ID
 * from the Android store set on Sparrow, and GameService implementations submit to whatever it
 * returns. A store with no mapping yields the UNKNOWN_LEADERBOARD placeholder.
 */
using UnityEngine;
using RenviRel.Social.Services;
using ZalvaTor.Core.Managers;
using UnityEngine.SocialPlatforms;

namespace RenviRel.Social
{
    /// <summary>
    /// Asset that represents a leaderboard. Contains information for determining the actual remote ID.
    /// </summary>
    public class Leaderboard : MonoBehaviour
    {
        /// <summary>
        /// Remote ID used to denote unknow remote IDs. Leaderboards with this remote ID should not be submitted to as it will likely
        /// cause errors.
        /// </summary>
        private const string unknownRemoteID = "UNKNOWN_LEADERBOARD";

        /// <summary>
        /// ID that is used locally by the game and is the same across all platforms for a particular leaderboard.
        /// </summary>
        public string LocalID;

        #region Platform IDs
        /// <summary>
        /// Leaderboard ID used when on the Google Play GameService.
        /// </summary>
        public string GooglePlayRemoteID;

        /// <summary>
        /// Leaderboard ID used when on the Game Center GameService.
        /// </summary>
        public string GameCenterRemoteID;

        /// <summary>
        /// Leaderboard ID used when on the GameCircle game service.
        /// </summary>
        public string GameCircleRemoteID;
        #endregion

        /// <summary>
        /// Returns the remote leaderboard ID based on the current game service.
        /// </summary>
        /// <returns></returns>
        public string GetRemoteID()
        {
            Sparrow sparrow = Sparrow.GetInstance();
            // The choice depends on Sparrow's androidStore setting, not on which GameService is
            // active.
            switch (sparrow.androidStore)
            {
                case Sparrow.AndroidStore.GooglePlay:
                    return GooglePlayRemoteID;

                case Sparrow.AndroidStore.Amazon:
                    return GameCircleRemoteID;

                default:
                    // Every other store value gets the placeholder constant.
                    return Leaderboard.unknownRemoteID;
            }
        }

        public override string ToString ()
        {
            // Doubled braces print literal braces: local ID best with an unmapped store gives
            // {LocalID: best, RemoteID: UNKNOWN_LEADERBOARD}.
            return string.Format ("{{LocalID: {0}, RemoteID: {1}}}", LocalID, this.GetRemoteID());
        }
    }
}
