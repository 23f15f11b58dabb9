// Stand-in for Google Play Games (sign-in, leaderboards, achievements): a service, not rebuilt. The sign-in
// succeeds unless the host or a test has set RefuseSignIn; scores and progress are kept and logged, and each
// UI call logs what it would show.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool RefuseSignIn;
        public static PlayGamesPlatform Instance { get; private set; }
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser { get { return this; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
            InitializeInstance(null);
            Social.Active = Instance;
        }

        internal static void Reset()
        {
            Instance = null;
            RefuseSignIn = false;
        }

        /// <summary>
        /// The answer comes at once, inside this call, whereas the real sign-in answers later
        /// through the callback.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = !RefuseSignIn;
            Debug.Log(authenticated ? "Play Games: signed in" : "Play Games: sign-in refused");
            callback(authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated) scores[board] = score;
            Debug.Log("Play Games: score " + score + " on " + board + (authenticated ? "" : " not sent"));
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            if (authenticated) progress[achievementID] = value;
            Debug.Log("Play Games: achievement " + achievementID + " at " + value + (authenticated ? "" : " not sent"));
            callback(authenticated);
        }

        public void ShowAchievementsUI() { Debug.Log("Play Games: showing the achievements"); }

        public void ShowLeaderboardUI() { Debug.Log("Play Games: showing the leaderboards"); }
    }
}
