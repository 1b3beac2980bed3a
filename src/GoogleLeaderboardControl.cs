/*
 * Opens the global leaderboard UI when the attached button is clicked, after reporting the access
 * with its configured source. A user who is not logged in is signed in first, and the leaderboard
 * shows only if sign-in succeeds.
 */
using UnityEngine;
using Fenrinex.NativePlugins;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GoogleLeaderboardControl : MonoBehaviour {

    Button googleLeaderboardBtn;
    public CyneDorAnalyticsHandler.Labels_LeaderboardAccessSource sourceType;
    
    private void Awake() {
        googleLeaderboardBtn = GetComponent<Button>();
    }

    private void OnEnable() {
        // Clearing first prevents duplicate handlers when the object is re-enabled.
        googleLeaderboardBtn.onClick.RemoveAllListeners();
        googleLeaderboardBtn.onClick.AddListener(() => {
            CyneDorAnalyticsHandler.
                Report_LeaderBoardAccess(sourceType);
            if (!FenrinexPlugins.social.googleOrApple.IsUserLoggedIn()) {
                FenrinexPlugins.social.googleOrApple.
                SignIn(success => {
                    if (success) {
                        FenrinexPlugins.social.googleOrApple.
                        ShowGlobalLeaderboardsDefaultUI();
                    }
                });
            } else {
                FenrinexPlugins.social.googleOrApple.
                ShowGlobalLeaderboardsDefaultUI();
            }
        });
    }
}
