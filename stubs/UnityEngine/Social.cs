// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Social (the platform's sign-in, leaderboards, achievements): nobody is ever signed in; Authenticate and
// ReportScore call back with false, the Show* calls only log. No game service is contacted.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: sign-in refused (stand-in)");
                callback?.Invoke(false);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore " + score + " to " + board + ": not signed in");
            callback?.Invoke(false);
        }

        public static void ShowLeaderboardUI() => Debug.Log("Social.ShowLeaderboardUI: not signed in");
        public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI: not signed in");
    }
}
