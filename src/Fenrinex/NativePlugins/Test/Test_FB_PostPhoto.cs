/*
 * Posts the texture assigned in the inspector, together with the typed status text, to Facebook.
 * The button stays disabled until the callback reports success or an error.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_PostPhoto : MonoBehaviour
    {
        [SerializeField]
        private Button postPhotoBtn;

        [SerializeField]
        private Texture2D postPhoto;

        [SerializeField]
        private Text logView;

        [SerializeField]
        private InputField status;

        // Use this for initialization
        void Start ()
        {
            // Clearing first leaves this handler as the only one on the button.
            postPhotoBtn.onClick.RemoveAllListeners ();
            postPhotoBtn.onClick.AddListener (()=>{
                postPhotoBtn.interactable = false;
                // postPhoto is passed as it is, so if none is assigned in the inspector, null
                // reaches PostPhoto.
                FenrinexPlugins.social.facebook.PostPhoto (postPhoto, status.text, (bool hasSucceeded, string errorIfAny)=>{
                    postPhotoBtn.interactable = true;
                    logView.text = hasSucceeded ? "post photo success!" : errorIfAny;
                });
            });
        }
    }
}
