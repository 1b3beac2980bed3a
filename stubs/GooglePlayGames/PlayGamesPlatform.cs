// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): the client configuration and
// a local platform made Social.Active by Activate. Its user on this machine signs in; it keeps scores per leaderboard
// and achievement progress, answers loads from what was reported and logs what its default UIs would show.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool IsRequestingIdToken { get; private set; }

        public class Builder
        {
            bool idToken;

            public Builder RequestIdToken()
            {
                idToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { IsRequestingIdToken = idToken };
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : Local
    {
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; private set; }

        public PlayGamesClientConfiguration Configuration { get; private set; }

        /// <summary>A new platform with this configuration (the plugin starts its client from it).</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            Instance = new PlayGamesPlatform { Configuration = config };
        }

        /// <summary>Makes the platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            Social.Active = Instance;
            Instance.Log("PlayGamesPlatform activated" + (Instance.Configuration.IsRequestingIdToken ? " (id token requested)" : ""));
            return Instance;
        }

        /// <summary>For a test: the user cancels the sign-in dialog from now on.</summary>
        public bool cancelSignIn;

        protected override void Authenticate(System.Action<bool> callback)
        {
            if (!cancelSignIn) { base.Authenticate(callback); return; }
            Log("PlayGamesPlatform: sign-in cancelled");
            callback?.Invoke(false);
        }

        protected override void Log(string text)
        {
            if (DebugLogEnabled) Debug.Log(text);
        }
    }
}
