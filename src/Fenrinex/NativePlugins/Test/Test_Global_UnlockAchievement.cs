/*
 * Wires a button that unlocks one achievement through social.googleOrApple.UnlockAchievement and
 * writes whether it worked to a text view. The button stays clickable, so each click sends its own
 * request.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_UnlockAchievement : MonoBehaviour
    {
        [SerializeField]
        private Button unlockAchievementBtn;

        [SerializeField]
        private Text logView;

        private void OnEnable()
        {
            // OnEnable can run many times, so old listeners are removed before the single new one
            // is added.
            unlockAchievementBtn.onClick.RemoveAllListeners();
            unlockAchievementBtn.onClick.AddListener(() => {
                FenrinexPlugins.social.googleOrApple.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER",
                    delegate(bool hasSucceeded) {
                        logView.text = (hasSucceeded) ? "Achievement unlocked!" : "could not unlock achievement!";
                    }
                );
            });
        }
    }
}
