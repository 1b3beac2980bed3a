/*
 * Sends a Facebook app request with no specific recipient when the button is pressed. The button
 * stays disabled until the reply arrives, then the log text shows "success!" or the error.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_AppRequest : MonoBehaviour
    {
        [SerializeField]
        private Button appRequestBtn;

        [SerializeField]
        private Text logView;

        void Start ()
        {
            // Clearing first drops any listeners set in the inspector, so only this handler runs
            // on a click.
            appRequestBtn.onClick.RemoveAllListeners ();
            appRequestBtn.onClick.AddListener (()=>{
                appRequestBtn.interactable = false;
                FenrinexPlugins.social.facebook.AppRequest (AppRequestFilter.NofilterBasicAppRequest, null, "Hey man, lets check out this game!", (bool hasSucceeded, string errorIfAny)=>{
                    logView.text = hasSucceeded ? "success!" : errorIfAny;
                    appRequestBtn.interactable = true;
                });
            });
        }
    }
}
