/*
 * Loads a global leaderboard into a custom list. A button calls
 * social.googleOrApple.LoadGlobalLeaderboardForCustomUI, and when the callback returns usable data
 * it builds one row per LeaderboardUser under content using Test_Global_LeaderboardView. The
 * leaderboard panel is then shown. A null result or a null user array is only logged and leaves
 * the panel hidden. The panel is hidden on each enable, and the button is disabled from the click
 * until the callback arrives.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_LoadCustomLeaderboard : MonoBehaviour
    {
        [SerializeField]
        private Button showCustomLeaderboardBtn;

        [SerializeField]
        private GameObject leaderboard;

        [SerializeField]
        private GameObject content;

        [SerializeField]
        private Transform leaderIDprefab;

        private void OnEnable()
        {
            // The panel is hidden so it appears only after a load that passes both null checks.
            leaderboard.SetActive(false);
            showCustomLeaderboardBtn.onClick.RemoveAllListeners();
            showCustomLeaderboardBtn.onClick.AddListener(() => {
                showCustomLeaderboardBtn.interactable = false;
                FenrinexPlugins.social.googleOrApple.LoadGlobalLeaderboardForCustomUI("LEADERBOARD_ID_PLACEHOLDER", (LeaderboardData ldData) =>
                {
                    // Any answer frees the button for another try; on either early return the panel stays hidden.
                    showCustomLeaderboardBtn.interactable = true;
                    // The two null cases write different log lines, so they can be told apart. An
                    // empty array passes both checks and opens the panel with no rows.
                    if (ldData == null) {
                        Debug.Log("'ldData' is null. This means callback says that the leaderboard data is null.");
                        return;
                    }
                    else if (ldData.allUsersSorted == null)
                    {
                        Debug.Log("this should never be. fix this error. UnHandled case");
                        return;
                    }
                    else {
                        Debug.Log("we got data from callback, lets process the leaderboard and show it to UI.");
                    }
                    // Rows are added in array order, which the field name gives as already sorted,
                    // and replace the rows of an earlier load.
                    foreach (Transform old in content.transform) Destroy(old.gameObject);
                    for (int index = 0; index < ldData.allUsersSorted.Length; index++)
                    {
                        LeaderboardUser user = ldData.allUsersSorted[index];
                        Transform row = Instantiate(leaderIDprefab, leaderIDprefab.position, leaderIDprefab.rotation);
                        // Each row object is named by rank, so rank 3 gives "3". Concatenating
                        // with "" turns the rank into the string used here and passed to the view.
                        row.gameObject.name = user.userRank + "";
                        // Set takes uuid, rank, picture, name and score in that order, so the
                        // texture goes third.
                        row.GetComponent<Test_Global_LeaderboardView>().Set(user.usrid, user.userRank + "", user.userImage, user.userName, user.userFormattedScore);
                        // Passing true keeps the world position copied from the prefab.
                        row.SetParent(content.transform, true);
                    }
                    leaderboard.SetActive(true);
                });
            });
        }
    }
}
