/*
 * Implements GameService on Unity's Social API, through which authentication, score reporting and
 * the leaderboard and achievement screens all go. Score submission resolves the remote ID through
 * Leaderboard.GetRemoteID and logs the outcome in OnScoreSubmitted.
 */
using UnityEngine;
using RenviRel.Management.Statistics;
using UnityEngine.SocialPlatforms;

namespace RenviRel.Social.Services
{
    //WARNING: UNTESTED! 
    /// <summary>
    /// Apple Game Center game service.
    /// </summary>
    /// <see href="https://developer.apple.com/gamecenter/">
    public class GameCenterGameService : GameService
    {
        public override bool AppliesToCurrentPlatform()
        {
			// Always false, so GameServiceManager never selects this service from its list.
			return false;
        }

        public override void Authenticate(System.Action<bool> callback)
        {
            // The caller's callback is passed straight through and receives Social's success flag.
            UnityEngine.Social.localUser.Authenticate(callback);
        }

        protected override bool GetIsSignedIn()
        {
            return UnityEngine.Social.localUser.authenticated;
        }

        public override void SubmitScore(int score, Leaderboard leaderboard)
        {
            // The lambda captures leaderboard and score so the result, which arrives later, can be
            // logged with them.
            UnityEngine.Social.ReportScore(score, leaderboard.GetRemoteID(), (bool wasSuccessful) =>
            {
                this.OnScoreSubmitted(leaderboard, score, wasSuccessful);
            });
        }

        public override void ShowLeaderboard(Leaderboard leaderboard)
        {
            // The leaderboard argument is not used; this opens the same general leaderboard screen
            // as ShowLeaderboards.
            UnityEngine.Social.ShowLeaderboardUI();
        }

        public override void ShowLeaderboards()
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }

        public override void ShowAchievements()
        {
            UnityEngine.Social.ShowAchievementsUI();
        }

        public override void UnlockAchievement(string id)
        {
        }

        public override bool IsAchievementUnlocked(string id)
        {
            return false;
        }

        #region Events
        /// <summary>
        /// Virtual so a subclass can react to the result; both outcomes only log here.
        /// </summary>
        protected virtual void OnScoreSubmitted(Leaderboard leaderboard, int score, bool wasSuccessful)
        {
            if (wasSuccessful)
            {
                Debug.Log("Successfully submitted score \"" + score + "\" to leaderboard with local ID \"" + leaderboard.LocalID + " and remote ID \"" + leaderboard.GetRemoteID() + "\".");
            }
            else
            {
                Debug.Log("Failed to submit score \"" + score + "\" to leaderboard with local ID \"" + leaderboard.LocalID + " and remote ID \"" + leaderboard.GetRemoteID() + "\".");
            }
        }
        #endregion
    }
}
