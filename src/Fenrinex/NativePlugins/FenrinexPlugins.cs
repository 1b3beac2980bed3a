using Fenrinex.NativePlugins.InternalDoNotMessup;
using UnityEngine;

namespace Fenrinex.NativePlugins
{
    /// <summary>
    /// The scene's social services: holds the serialised SocialModule, shares it through the static
    /// social and starts Google/Apple, Facebook and PlayFab on Awake.
    /// </summary>
    public class FenrinexPlugins : MonoBehaviour
    {
        [SerializeField]
        private SocialModule socialModule = new SocialModule();

        public static SocialModule social;

        private void Awake()
        {
            social = socialModule;
            ISocialModuleInit init = social;
            init.InitGoogleOrApple();
            init.InitFacebook();
            init.InitPlayFab();
        }
    }
}
