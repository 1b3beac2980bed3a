/*
 * Wires a button that calls the UnlockAchievement overload taking a number, passing 20 for an
 * incremental achievement, and logs the outcome. The log text reads that 20 as a percentage step.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_UnlockIncrementalAchievement : MonoBehaviour
    {
        [SerializeField]
        private Button unlockBtn;

        [SerializeField]
        private Text logView;

        private void OnEnable()
        {
            // OnEnable can run many times, so old listeners are removed before the single new one
            // is added.
            unlockBtn.onClick.RemoveAllListeners();
            unlockBtn.onClick.AddListener(() => {
                FenrinexPlugins.social.googleOrApple.UnlockAchievement("INCREMENTAL_ACHIEVEMENT_ID_PLACEHOLDER", 20,
                    delegate (bool hasSucceeded) {
                        logView.text = (hasSucceeded) ? "incremental achievement succeed by 20%!" : "incremental achievement update failure!";
                    }
                );
            });
        }
    }
}
