/*
 * Posts a Facebook feed share built from three input fields plus a fixed link and image address.
 * The button stays disabled until the callback writes the result to the log text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_FeedShare : MonoBehaviour
    {
        [SerializeField]
        private Button feedShareBtn;

        [SerializeField]
        private InputField title;

        [SerializeField]
        private InputField caption;

        [SerializeField]
        private InputField description;

        [SerializeField]
        private Text logView;

        // Use this for initialization
        void Start ()
        {
            // Clearing first drops any inspector-assigned listeners, so a click triggers only this
            // share.
            feedShareBtn.onClick.RemoveAllListeners ();
            feedShareBtn.onClick.AddListener (()=>{
                feedShareBtn.interactable = false;
                // The field texts are read when the button is clicked, so edits made after Start
                // are included.
                FenrinexPlugins.social.facebook.FeedShare (title.text, caption.text, description.text, "https://www.google.com.bd/", "https://www.google.com.bd/images/branding/googlelogo/1x/googlelogo_color_272x92dp.png", (bool hasSucceeded, string errorIfAny)=>{
                    logView.text = hasSucceeded ? "feed share success!" : errorIfAny;
                    feedShareBtn.interactable = true;
                });
            });
        }
    }
}
