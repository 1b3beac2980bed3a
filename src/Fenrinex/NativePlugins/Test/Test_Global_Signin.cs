/*
 * Wires a button that signs the player in through social.googleOrApple.SignIn and reports success
 * or failure in a text view. The button stays disabled until the callback answers.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_Signin : MonoBehaviour
    {
        [SerializeField]
        private Button signinBtn;

        [SerializeField]
        private Text logView;

        private void OnEnable()
        {
            // OnEnable can run many times, so old listeners are removed before the single new one
            // is added.
            signinBtn.onClick.RemoveAllListeners();
            signinBtn.onClick.AddListener(() => {
                signinBtn.interactable = false;
                FenrinexPlugins.social.googleOrApple.SignIn(
                    delegate(bool hasSucceeded) {
                        logView.text = (hasSucceeded) ? "Signin success!" : "Signin failure!";
                        signinBtn.interactable = true;
                    }
                );
            });
        }
    }
}
