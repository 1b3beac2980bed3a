/*
 * Wires a button to open the built-in achievements screen through
 * social.googleOrApple.ShowAchievementsDefaultUI. Nothing is reported back, and the button is
 * never disabled.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_ShowAchievementDefault : MonoBehaviour
    {
        [SerializeField]
        private Button showAchievementBtn;

        private void OnEnable()
        {
            // Clearing listeners on each enable keeps exactly one handler on the button.
            showAchievementBtn.onClick.RemoveAllListeners();
            showAchievementBtn.onClick.AddListener(() => {
                FenrinexPlugins.social.googleOrApple.ShowAchievementsDefaultUI();
            });
        }
    }
}
