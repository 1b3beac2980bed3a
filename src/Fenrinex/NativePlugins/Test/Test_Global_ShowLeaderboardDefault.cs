/*
 * Wires a button to open the built-in leaderboards screen through
 * social.googleOrApple.ShowGlobalLeaderboardsDefaultUI. Nothing is reported back, and the button
 * is never disabled.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_ShowLeaderboardDefault : MonoBehaviour
    {
        [SerializeField]
        private Button showLeaderboardBtn;

        private void OnEnable()
        {
            // Clearing listeners on each enable keeps exactly one handler on the button.
            showLeaderboardBtn.onClick.RemoveAllListeners();
            showLeaderboardBtn.onClick.AddListener(() => {
                FenrinexPlugins.social.googleOrApple.ShowGlobalLeaderboardsDefaultUI();
            });
        }
    }
}
