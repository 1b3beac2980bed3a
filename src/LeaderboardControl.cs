/*
 * Builds the leaderboard screen from PlayFab pages. The leaderboard and reload buttons fetch a
 * page around the signed-in player. The up and down buttons extend the shown list with earlier or
 * later ranks. Rows come from a LeaderPool, are filled by ProcessLdData, and are placed in order
 * by InstallOnContent. lastFromPosition and lastToPosition hold the shown range: ProcessLdData
 * writes them, and LoadMore restores the side that did not move. Before a first load both are
 * zero, so the paging buttons do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenrinex.Leaderboard;
using Fenrinex.NativePlugins;

public class LeaderboardControl : MonoBehaviour
{
    [SerializeField]
    GameObject leaderEntryPrefab, loaderGraphics, leaderRecycleBin;
    [SerializeField]
    Button leaderboardBtn, reloadLeaderboardBtn,loadUpBtn,loadDownBtn;

    [SerializeField]
    Transform content;
    [SerializeField]
    LeaderboardScrollAnimation leaderboardScrollControl;
    [SerializeField]
    LeaderboardPlayerEntryAnimation playerEntryLd;

    /// <summary>
    /// Holds every row; rows move between content and leaderRecycleBin and are not destroyed.
    /// </summary>
    LeaderPool leaderboard;
    
    /// <summary>
    /// initialEntries is the page size for a fresh load; moreScoreEntries is the page size for each
    /// step up or down.
    /// </summary>
    [SerializeField]
    int initialEntries = 40;
    [SerializeField]
    int moreScoreEntries = 20;

    /// <summary>
    /// The range of the shown list, as reported by the last processed page.
    /// </summary>
    int lastFromPosition, lastToPosition;
    private void Awake()
    {
        leaderboard = new LeaderPool(content, leaderRecycleBin.transform, leaderEntryPrefab.transform);

        leaderboardBtn.onClick.RemoveAllListeners();
        leaderboardBtn.onClick.AddListener(() =>
        {
            GetLeaderBoard();
        });
        reloadLeaderboardBtn.onClick.RemoveAllListeners();
        reloadLeaderboardBtn.onClick.AddListener(() =>
        {
            GetLeaderBoard();
        });

        loadUpBtn.onClick.RemoveAllListeners();
        loadUpBtn.onClick.AddListener(() =>
        {
            LoadMoreUp();
        });
        loadDownBtn.onClick.RemoveAllListeners();
        loadDownBtn.onClick.AddListener(() =>
        {
            LoadMoreDown();
        });
    }
    //to be called via button.
    void GetLeaderBoard()
    {

        // Shown rows are recycled before the request, so a reload starts from an empty list.
        leaderboard.ResetCurrentEntries();
        loaderGraphics.SetActive(true);
        FenrinexPlugins.social.playfab.GetLeaderBoard(initialEntries, (obj) =>
                {
                    var player = FenrinexPlugins.social.playfab.player;
                    // Starts three ranks above the player so the player's row lands at index 3,
                    // the animation target. For example, rank 10 gives position 6, covering ranks
                    // 7 to 10 in the first four rows. Ranks 1 to 3 clamp to 0.
                    int start = player.userRank - 1 - 3;
                    if (start < 0)
                    {
                        start = 0;
                    }
                    FenrinexPlugins.social.playfab.GetLeaderBoard(start, initialEntries, (ldData) =>
                      {
                          loaderGraphics.SetActive(false);
                          // Falls back to this control's transform when no row in the page matches
                          // the player.
                          var playerEntry = transform;
                          InstallOnContent(ProcessLdData(ldData, ref playerEntry), content);

                          leaderboardScrollControl.MoveScroll(0.0f, 1.0f, playerEntry);


                          var signedInPlayer = FenrinexPlugins.social.playfab.player;
                          int score = (int)signedInPlayer.userScore;

                          // The rank counter starts 50 above the player's rank; for example, rank
                          // 10 counts from No.60 to No.10.
                          playerEntryLd.MoveEntry(signedInPlayer.userName, signedInPlayer.userRank + (100 - 50), signedInPlayer.userRank, score, playerEntry);
                      });

                });

    }

    /// <summary>
    /// First parents, shows and marks in use every row, then sets sibling indices by list position,
    /// so the order on screen follows the list.
    /// </summary>
    void InstallOnContent(List<LeaderEntryPool> entryList, Transform parent)
    {
        for (int i = 0; i < entryList.Count; i++)
        {
            entryList[i].itemTr.SetParent(parent, false);
            entryList[i].itemGobj.SetActive(true);
            entryList[i].isItFree = false;
        }
        for (int i = 0; i < entryList.Count; i++)
        {
            entryList[i].itemTr.SetSiblingIndex(i);
        }
    }

    void LoadMoreUp()
    {
        Debug.Log("lets get the leaderboard up!");

        // Pages upward by moreScoreEntries, e.g. first shown 30 with 20 per page asks from
        // position 9 (ranks 10 to 29); clamped to 0, asking then only for the ranks above.
        int start = lastFromPosition - 1 - moreScoreEntries;
        if (start < 0)
        {
            start = 0;
        }
        // A first position of 0 or 1 would ask for 0 or -1 rows, so nothing is requested.
        if (lastFromPosition < 2)
        {
            return;
        }
        LoadMore(start, true, lastFromPosition - 1 - start);
    }
    void LoadMoreDown()
    {
        Debug.Log("lets get the leaderboard down!");

        // Asks for moreScoreEntries rows starting at the last shown position; for example, a last
        // position of 39 with 20 per page asks for 20 rows from position 39.
        int start = lastToPosition;
        if (start < 0)
        {
            start = 0;
        }

        // Zero means nothing has been loaded yet, so nothing is requested.
        if (lastToPosition < 1)
        {
            return;
        }
        LoadMore(start, false, moreScoreEntries);
    }

    void LoadMore(int startPosition, bool up, int count)
    {
        // Rows are captured before reset because reset moves them to the recycle bin; they are
        // reinstalled with the new page on the correct side, so they stay in use.
        var alreadyExistingEntries = leaderboard.GetCurrentEntries();
        leaderboard.ResetCurrentEntries();
        // Marking the old rows in use stops the GetFreeEntry calls in ProcessLdData from handing
        // them out for the new page.
        alreadyExistingEntries.ForEach(entry => entry.isItFree = false);
        FenrinexPlugins.social.playfab.GetLeaderBoard(startPosition, count, (ldData) =>
        {
            // ProcessLdData overwrites the last positions, so they are saved to restore the end
            // the page did not move, or both when the page comes back empty.
            int tempFromPos = lastFromPosition, tempToPos = lastToPosition;
            Debug.Log("lets view the leaderboard up.");

            var playerEntry = transform;
            var moredEntries = ProcessLdData(ldData, ref playerEntry);
            if (moredEntries.Count > 0)
            {
                // Rows from an upward page go before the old rows and rows from a downward page go
                // after them, since InstallOnContent orders by list position.
                if (up)
                {
                    moredEntries.AddRange(alreadyExistingEntries);
                    InstallOnContent(moredEntries, content);
                    lastToPosition = tempToPos;
                }
                else
                {
                    alreadyExistingEntries.AddRange(moredEntries);
                    InstallOnContent(alreadyExistingEntries, content);
                    lastFromPosition = tempFromPos;
                }
            }
            else
            {
                lastFromPosition = tempFromPos;
                lastToPosition = tempToPos;
                // An empty page puts the old rows back unchanged.
                InstallOnContent(alreadyExistingEntries, content);
            }

        });

    }


    /// <summary>
    /// Fills one pooled row per user, in the page's order. Each row gets "No." plus the rank, the
    /// name and the score, and its GameObject is named after the user. Also overwrites
    /// lastFromPosition and lastToPosition. playerEntry changes only when a user id matches the
    /// signed-in player.
    /// </summary>
    List<LeaderEntryPool> ProcessLdData(PlayFabLeaderboardResult ldData, ref Transform playerEntry)
    {
        List<LeaderEntryPool> currentData = new List<LeaderEntryPool>();
        Debug.Log("leaderboard UI result- success? " + ldData.hasSucceed + " any error: " + ldData.failureMsgIfAny + " from position: " + ldData.fromPosition + " to position: " + ldData.toPosition + " and has total entries: " + ldData.data.allUsersSorted.Length);
        lastFromPosition = ldData.fromPosition;
        lastToPosition = ldData.toPosition;

        for (int i = 0; i < ldData.data.allUsersSorted.Length; i++)
        {
            var user = ldData.data.allUsersSorted[i];
            var currPlayer = FenrinexPlugins.social.playfab.player;
            var entry = leaderboard.GetFreeEntry();
            entry.isItFree = false;
            entry.itemGobj.name = ldData.data.allUsersSorted[i].userName + string.Empty;
            entry.itemRec.WriteRecord("No." + ldData.data.allUsersSorted[i].userRank + string.Empty, ldData.data.allUsersSorted[i].userName, ldData.data.allUsersSorted[i].userScore + string.Empty);
            currentData.Add(entry);
            if (currPlayer != null)
            {
                if (user.usrid == currPlayer.usrid)
                {
                    playerEntry = entry.itemTr;
                }
            }
        }
       
        return currentData;

    }
    /// <summary>
    /// Clones without a parent at the source's position and rotation; LeaderPool then moves the
    /// clone into the recycle bin.
    /// </summary>
    public static Transform CloneTransform(Transform t)
    {
        return Instantiate(t, t.position, t.rotation);
    }
}
