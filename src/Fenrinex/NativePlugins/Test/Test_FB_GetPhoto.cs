/*
 * Fetches the player's Facebook profile photo when the button is pressed and shows it in a
 * RawImage. The button stays disabled until the reply arrives.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_FB_GetPhoto : MonoBehaviour
    {
        [SerializeField]
        private RawImage profilePic;

        [SerializeField]
        private Button getProfilePicBtn;

        [SerializeField]
        private Text logView;

        // Use this for initialization
        void Start ()
        {
            // Clearing first leaves this handler as the only one on the button.
            getProfilePicBtn.onClick.RemoveAllListeners ();
            getProfilePicBtn.onClick.AddListener (()=>{
                getProfilePicBtn.interactable = false;
                FenrinexPlugins.social.facebook.GetPlayerProfilePhoto ((Texture2D tex, string errorIfAny)=>{

                    // The texture is assigned even when null, which clears any earlier picture.
                    // Success is judged by the texture, not by the error string.
                    profilePic.texture = tex;

                    if(tex == null){
                        logView.text = errorIfAny;
                    }else{
                        logView.text = "player's profile picture has been acquired!";
                    }
                    getProfilePicBtn.interactable = true;

                });
            });
        }
    }
}
