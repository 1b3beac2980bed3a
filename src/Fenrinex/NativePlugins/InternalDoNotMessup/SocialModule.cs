/*
 * Groups the Google Play Games, Facebook and PlayFab wrappers into one serializable module and
 * performs the platform start-up behind ISocialModuleInit. The constructor creates all three
 * wrappers. The Init methods are explicit interface members, so code reaches them only through an
 * ISocialModuleInit reference.
 */
using UnityEngine;
using Facebook.Unity;

namespace Fenrinex.NativePlugins.InternalDoNotMessup
{
    [System.Serializable]
    public class SocialModule : ISocialModuleInit
    {
        [SerializeField]
        private ScGoogleOrApple _googleOrApple;
        public ScGoogleOrApple googleOrApple {
            get {
                return _googleOrApple;
            }
            private set {
                _googleOrApple = value;
            }
        }

        [SerializeField]
        private ScFacebook _facebook;
        public ScFacebook facebook {
            get {
                return _facebook;
            }
            private set {
                _facebook = value;
            }
        }

        [SerializeField]
        private ScPlayFab _playfab;
        public ScPlayFab playfab {
            get {
                return _playfab;
            }
            private set {
                _playfab = value;
            }
        }

        /// <summary>
        /// When true, Play Games is configured to request an ID token that a server can verify.
        /// </summary>
        [SerializeField]
        private bool requestGPGUserTokenForBackend;

        internal SocialModule()
        {
            googleOrApple = _googleOrApple = new ScGoogleOrApple ();
            facebook = _facebook = new ScFacebook ();
            playfab = _playfab = new ScPlayFab ();
        }

        void ISocialModuleInit.InitGoogleOrApple ()
        {
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config;
            if (requestGPGUserTokenForBackend) {
                Debug.LogWarning ("will request id token");
                config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder ().RequestIdToken ().Build ();
            } else {
                config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder ().Build ();
            }
            // InitializeInstance must run before Activate so the platform starts with the chosen
            // configuration. Activate then makes Play Games the active Social platform.
            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();
            Debug.Log("<color=green>Google play games system has been initialized!</color>");
        }

        void ISocialModuleInit.InitFacebook ()
        {
            // Both callbacks are empty, so init completion and Unity hide/show events are ignored.
            // Code that needs the SDK ready must check FB.IsInitialized itself.
            FB.Init(()=>{
                
            }, (isUnityShown)=>{
                
            });
        }

        /// <summary>
        /// Nothing is started here; ScPlayFab sends its title ID with each request that needs one.
        /// </summary>
        void ISocialModuleInit.InitPlayFab ()
        {
            
        }



    }
}
