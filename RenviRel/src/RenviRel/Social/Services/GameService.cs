/*
 * Abstract front for a platform game service. Subclasses supply authentication, sign-in state,
 * score submission and the leaderboard and achievement screens, and this base adds overloads that
 * take IDs and variants that authorize first. The ID overloads turn a local leaderboard ID into a
 * Leaderboard through GameServiceManager.Instance and do nothing when the ID is unknown. The Safe
 * methods go through EnsureAuthorized, which authenticates only when the user is not signed in,
 * then passes the result to the caller's callback.
 */
using UnityEngine;
using ZalvaTor.Core.Managers;

namespace RenviRel.Social.Services
{
	/// <summary>
	/// Provides game sharing and social & social services. Proxies to a specific platform.
	/// GameService prefabs should have a platform-specific provider as a component.
	/// </summary>
	public abstract class GameService : MonoBehaviour
	{
		#region Variables

		/// <summary>
		/// Name of the platform used in screens.
		/// </summary>
		/// <example>Apple Game Center</example>
		/// <example>Inmobi Leaderboard</example>
		public string ScreenName;

		/// <summary>
		/// Icon used to represent the service.
		/// </summary>
		public Sprite Icon;

		/// <summary>
		/// Returns whether the GameService can be sued on the current platform.
		/// This will depend on the API level, platform, whether or not the user 
		/// has installed required software.
		/// </summary>
        /// <example>
        /// For Apple Game Center, because they store name contains the word "Apple",
        /// the platform will be an Apple platform, i.e. iPhonePlayer and StandAlone or PowerPC (OSX).
        /// 
        /// On iOS the Game Center iOS app must be installed and up-to-date.
        /// </example>
		/// <returns></returns>
		public abstract bool AppliesToCurrentPlatform();

		/// <summary>
		/// Authenticates the user.
		/// </summary>
		/// <returns></returns>
		public abstract void Authenticate(System.Action<bool> callback);

		/// <summary>
		/// Returns whether or not the user is signed into the game service.
		/// </summary>
		protected abstract bool GetIsSignedIn();

		/// <summary>
		/// Submits a score to the given leaderboard.
		/// </summary>
		/// <param name="score">Score to submit.</param>
		/// <param name="leaderboard">Leaderboard to submit to.</param>
		public abstract void SubmitScore(int score, Leaderboard leaderboard);

		/// <summary>
		/// Shows the leaderboard to the user.
		/// </summary>
		/// <param name="leaderboard"></param>
		public abstract void ShowLeaderboard(Leaderboard leaderboard);

		/// <summary>
		/// Show all available leaderboards to the user.
		/// </summary>
		public abstract void ShowLeaderboards();

		/// <summary>
		/// Shows achievements to the user.
		/// </summary>
		public abstract void ShowAchievements();

		/// <summary>
		/// Unlocks the achievement.
		/// </summary>
		/// <param name="id">Achievement ID.</param>
		public abstract void UnlockAchievement (string id);

		/// <summary>
		/// Returns whether or not the achievement is unlocked.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public abstract bool IsAchievementUnlocked (string id);

		/// <summary>
		/// Gets the game service manager.
		/// </summary>
		/// <value>The game service manager.</value>
		public GameServiceManager GameServiceManager
		{
			get
			{
				// Resolved from the singleton on every access rather than stored on the service.
				return GameServiceManager.Instance;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the user is signed in.
		/// </summary>
		public bool IsSignedIn
		{
			get
			{
				// Each read asks the subclass, so the value follows the current sign-in state.
				return GetIsSignedIn();
			}
		}
		#endregion

        #region Init
        /// <summary>
		/// Awake this instance.
		/// </summary>
		protected virtual void Awake ()
		{
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected virtual void Start ()
		{
		}
		#endregion

		#region Submit score
		/// <summary>
		/// Submits a score to leaderboard with the given ID.
		/// </summary>
		/// <param name="score">Score to submit.</param>
		/// <param name="leaderboardID">Leaderboard unique ID.</param>
		public void SubmitScore(int score, string leaderboardID)
		{
			// An unknown ID is ignored without any feedback.
			Leaderboard leaderboard = GameServiceManager.GetLeaderboard(leaderboardID);
			if(leaderboard != null)
			{
				SubmitScore(score, leaderboard);
			}
		}
        #endregion

        #region Show leaderboard
        /// <summary>
        /// Shows the leaderboard with the given leaderboard ID, if found.
        /// </summary>
        /// <param name="leaderboardID"></param>
        public void ShowLeaderboard(string leaderboardID)
		{
			Leaderboard leaderboard = GameServiceManager.GetLeaderboard(leaderboardID);
			if(leaderboard != null)
			{
				ShowLeaderboard(leaderboard);
			}
		}

		/// <summary>
		/// Shows the leaderboards. If not currently authorized, prompts user to authorize GameService.
		/// Alerts user of success or failure.
		/// </summary>
		public void SafeShowLeaderboards(System.Action<bool> wasSuccessful)
		{
			// Leaderboards open only on a true result; the callback gets the authorization result
			// either way.
			this.EnsureAuthorized((bool isAuthorized) =>
			{
				//If authorized, show the leaderboard.
				if(isAuthorized)
				{
					this.ShowLeaderboards();
				}
			
				//Call the given method with the status of the attempt
				wasSuccessful(isAuthorized);
			});
		}

		/// <summary>
		/// Shows the leaderboard with the given leaderboard ID. If not currently authorized, prompts user to authorize GameService.
		/// Alerts user of success or failure.
		/// </summary>
		public void SafeShowLeaderboard(string leaderboardID, System.Action<bool> wasSuccessful)
		{
			// An unknown ID reports false at once, without trying to authenticate.
			Leaderboard leaderboard = GameServiceManager.GetLeaderboard(leaderboardID);
			if(leaderboard != null)
			{
				this.SafeShowLeaderboard(leaderboard, wasSuccessful);
			}
			else if(wasSuccessful != null)
			{
				wasSuccessful(false);
			}
		}

		/// <summary>
		/// Shows the leaderboard. If not currently authorized, prompts user to authorize GameService.
		/// Alerts user of success or failure.
		/// </summary>
		public void SafeShowLeaderboard(Leaderboard leaderboard, System.Action<bool> wasSuccessful)
		{
			this.EnsureAuthorized((bool isAuthorized) =>
			{
				//If authorized, show the leaderboard.
				if(isAuthorized)
				{
					this.ShowLeaderboard(leaderboard);
				}

				//Call the given method with the status of the attempt
				if(wasSuccessful != null)
				{
					wasSuccessful(isAuthorized);
				}
			});
		}
        #endregion

        /// <summary>
        /// Authorizes the user, and then invokes the authorizedCallback on success.
        /// </summary>
        /// <param name="authorizedCallback"></param>
        protected void EnsureAuthorized(System.Action<bool> authorizedCallback)
        {
            // When signed out, Authenticate receives the callback itself, so the caller hears the
            // platform's result, possibly later; when already signed in, the callback runs at once
            // with true.
            if (this.IsSignedIn == false)
            {
                this.Authenticate(authorizedCallback);
            }
            else if (authorizedCallback != null)
            {
                authorizedCallback(true);
            }
        }
    }
}
