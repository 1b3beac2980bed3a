/*
 * Wires a button to share a link through FenrinexPlugins.social.facebook.ShareLink and writes the
 * outcome into a text view. The two input fields supply the title and description, and the link
 * and image addresses are fixed. The button is disabled while a share is pending and re-enabled
 * when the callback answers.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_ShareLink : MonoBehaviour
    {
        [SerializeField]
        private Button shareLinkBtn;

        [SerializeField]
        private InputField title;

        [SerializeField]
        private InputField description;

        [SerializeField]
        private Text logView;

        private void Start()
        {
            // Clearing listeners first leaves exactly one handler on the button, even if something
            // else had added one.
            shareLinkBtn.onClick.RemoveAllListeners();
            shareLinkBtn.onClick.AddListener(() => {
                shareLinkBtn.interactable = false;
                FenrinexPlugins.social.facebook.ShareLink(title.text, description.text, "https://www.google.com.bd/", "https://www.google.com.bd/images/branding/googlelogo/1x/googlelogo_color_272x92dp.png",
                    delegate(bool hasSucceeded, string errorIfAny) {
                        // On failure the view shows the error string exactly as the callback
                        // passes it.
                        logView.text = (hasSucceeded) ? "feed share success!" : errorIfAny;
                        shareLinkBtn.interactable = true;
                    }
                );
            });
        }
    }
}
