/*
 * Sends an app request to the Facebook user ID typed into a field, whereas the general app-request
 * test passes null as the recipient. The button stays disabled until the reply is logged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_ParticularFriend_AppRequest : MonoBehaviour
    {
        [SerializeField]
        private Button particularFriendAppRequestBtn;

        [SerializeField]
        private InputField userIDfield;

        [SerializeField]
        private Text logView;

        // Use this for initialization
        void Start ()
        {
            // Clearing first leaves this handler as the only one on the button.
            particularFriendAppRequestBtn.onClick.RemoveAllListeners ();
            particularFriendAppRequestBtn.onClick.AddListener (()=>{
                particularFriendAppRequestBtn.interactable = false;
                // The field text is passed unchecked, so an empty field reaches AppRequest as an
                // empty string.
                FenrinexPlugins.social.facebook.AppRequest (AppRequestFilter.NofilterBasicAppRequest, userIDfield.text, "Hey man, lets check out this game!", (bool hasSucceeded, string errorIfAny)=>{
                    logView.text = hasSucceeded ? "success!" : errorIfAny;
                    particularFriendAppRequestBtn.interactable = true;
                });
            });
        }
    }
}
