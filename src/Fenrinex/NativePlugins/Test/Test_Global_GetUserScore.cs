/*
 * Wires a button that asks social.googleOrApple for the player's score on a global leaderboard and
 * prints the returned string in a text view. The button stays disabled until the callback answers.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_GetUserScore : MonoBehaviour
    {
        [SerializeField]
        private Button getUserScoreBtn;

        [SerializeField]
        private Text logView;

        private void OnEnable()
        {
            getUserScoreBtn.onClick.RemoveAllListeners();
            getUserScoreBtn.onClick.AddListener(() => {
                getUserScoreBtn.interactable = false;
                FenrinexPlugins.social.googleOrApple.GetPlayerScoreOnGlobalLeaderboard("LEADERBOARD_ID_PLACEHOLDER",
                    delegate(string userScore) {
                        // The score arrives as a string and is shown as is; the callback carries
                        // no success flag.
                        logView.text = "User's score is: " + userScore;
                        getUserScoreBtn.interactable = true;
                    }
                );
            });
        }
    }
}
