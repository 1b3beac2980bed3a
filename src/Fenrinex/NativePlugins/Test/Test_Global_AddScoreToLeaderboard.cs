/*
 * Wires a button that submits a score of 1 to a global leaderboard through
 * social.googleOrApple.AddScoreToGlobalLeaderboard. It reports success or failure in a text view
 * and keeps the button disabled until the callback answers.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_AddScoreToLeaderboard : MonoBehaviour
    {
        [SerializeField]
        private Button addScoreBtn;

        [SerializeField]
        private Text logView;

        private void OnEnable()
        {
            // OnEnable runs on every enable, so removing listeners first stops handlers piling up
            // across disable and enable cycles.
            addScoreBtn.onClick.RemoveAllListeners();
            addScoreBtn.onClick.AddListener(() => {
                addScoreBtn.interactable = false;
                FenrinexPlugins.social.googleOrApple.AddScoreToGlobalLeaderboard("LEADERBOARD_ID_PLACEHOLDER", 1, 
                    delegate (bool hasSucceeded) {
                        logView.text = (hasSucceeded) ? "score push success!" : "score push failure!";
                        addScoreBtn.interactable = true;
                    }
                );
            });
        }
    }
}
