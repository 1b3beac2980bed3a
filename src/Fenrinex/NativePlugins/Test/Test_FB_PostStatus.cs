/*
 * Posts the typed text as a Facebook status when the button is pressed. The log text then shows
 * "success!" or the error, and the button stays disabled while the request is pending.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_PostStatus : MonoBehaviour
    {
        [SerializeField]
        private Button postStatusBtn;

        [SerializeField]
        private InputField postStatus;

        [SerializeField]
        private Text logView;

        // Use this for initialization
        void Start ()
        {
            // Clearing first drops any inspector-assigned listeners, so a click posts only once
            // through this handler.
            postStatusBtn.onClick.RemoveAllListeners ();
            postStatusBtn.onClick.AddListener (()=>{
                postStatusBtn.interactable = false;
                // The text is read at click time, so an empty field is posted as an empty string.
                FenrinexPlugins.social.facebook.PostStatus (postStatus.text, (bool hasSucceeded, string errorIfAny)=>{
                    logView.text = hasSucceeded ? "success!" : errorIfAny;
                    postStatusBtn.interactable = true;
                });
            });
        }
    }
}
