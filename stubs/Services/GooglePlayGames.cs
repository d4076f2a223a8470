// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): signs in
// only when the host or a test has set an Account, and keeps achievement progress locally.
// Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; }

        PlayGamesClientConfiguration(bool savedGamesEnabled) => SavedGamesEnabled = savedGamesEnabled;

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration(savedGames);
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        bool signedIn;

        static PlayGamesPlatform() => EngineHost.Cleared += () => Account = null;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration) => Configuration = configuration;

        // The account on this device; null (the default) means no one can sign in.
        public static string Account { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }
        public PlayGamesClientConfiguration Configuration { get; }
        public bool IsAuthenticated => signedIn && Account != null;
        // Achievement id to the highest progress reported while signed in.
        public IReadOnlyDictionary<string, double> Progress => progress;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) =>
            Instance = new PlayGamesPlatform(configuration);

        public static void Activate() => Social.Active = Instance;

        // No sign-in UI here, so silent or not the answer is the same.
        public void Authenticate(Action<bool> callback, bool silent)
        {
            signedIn = Account != null;
            callback?.Invoke(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = IsAuthenticated;
            if (ok)
            {
                this.progress[achievementID] = this.progress.TryGetValue(achievementID, out double old)
                    ? Math.Max(old, progress) : progress;
            }
            callback?.Invoke(ok);
        }
    }
}
