/*
 * Defines plain data holders for PlayFab-related results, plus leaderboard, news and achievement
 * records. Each result type with a constructor starts as a failure with a placeholder error
 * message and empty or zero data, so callers see failure unless the producing code fills it in.
 * LeaderboardData adds one lookup: it finds the local Social user in its array and the user ranked
 * one place above, then reports the score gap.
 */
using System;
using Fenrinex.Leaderboard;
using UnityEngine;

namespace Fenrinex.NativePlugins {
    public class PlayFabResultGen {

        public bool success;
        public string errorMsgIfAny;

        public PlayFabResultGen () {
            success = false;
            errorMsgIfAny = "default error";
        }
    }

    public class PlayFabLoginResult {

        public string playfabID;
        public bool success;
        public string errorMsgIfAny;

        public PlayFabLoginResult () {
            playfabID = string.Empty;
            success = false;
            errorMsgIfAny = "default error";
        }
    }

    public class PlayFabAccountInfoResult {

        public bool success;
        public string errorMsgIfAny;
        public string userName;
        public string email;

        public PlayFabAccountInfoResult () {
            success = false;
            errorMsgIfAny = "default error";
            userName = email = string.Empty;
        }
    }

    public class PlayFabNewsResult {

        public bool success;
        public string errorMsgIfAny;
        public PlayFabNews newsData;

        public PlayFabNewsResult () {
            success = false;
            errorMsgIfAny = "default error";
            newsData = null;
        }
    }

    public class PlayFabCoinGetResult {

        public bool success;
        public string errorMsgIfAny;
        public int coinNum;

        public PlayFabCoinGetResult () {
            success = false;
            errorMsgIfAny = "default error";
            coinNum = 0;
        }
    }

    /// <summary>
    /// Has no constructor, so hasSucceed starts false and the other fields start null or zero.
    /// </summary>
    public class PlayFabLeaderboardResult {

        public LeaderboardData data;
        public int fromPosition;
        public int toPosition;
        public bool hasSucceed;
        public string failureMsgIfAny;
    }

    public class PlayFabNews {
        public PlayfabNewsElement[] newsList;
    }

    public class PlayfabNewsElement {
        public string newsTitle;
        public string newsBody;
        public DateTime createdTime;
    }

    [Serializable]
     public class LeaderboardData {
        public LeaderboardUser[] allUsersSorted;

        /// <summary>
        /// player and rival are written only on a match, so the null check and canHaveRival reflect
        /// this lookup only when the caller passes both in as null.
        /// </summary>
        public void GetRivalScoreRelatedInfo(ref LeaderboardUser player, ref LeaderboardUser rival, ref int scoreToBeatRival, ref bool canHaveRival) {
            if (allUsersSorted == null) {
                throw new Exception("'uProfile' is null yet you want to get rival by calling 'GetRival'! Load global leaderboard first!");
            }
            if (UnityEngine.Social.Active == null) {
                throw new Exception("'Social.Active' is null!");
            }
            if (UnityEngine.Social.Active.localUser == null) {
                throw new Exception("'Social.Active.localUser' is null!");
            }

            // A linear scan over the whole array that does not rely on its order; the first entry
            // whose usrid equals the local user's id wins.
            for (int i = 0; i < allUsersSorted.Length; i++) {
                if (allUsersSorted[i].usrid == UnityEngine.Social.Active.localUser.id) {
                    player = allUsersSorted[i];
                    break;
                }
            }
            if (player == null) {
                throw new Exception("'player' is null!");
            }

            for (int i = 0; i < allUsersSorted.Length; i++) {
                // The rival holds the rank number exactly one lower; for a player at rank 1 there
                // is no rank 0, so canHaveRival is false and the gap is 0.
                if (allUsersSorted[i].userRank == player.userRank - 1) {
                    rival = allUsersSorted[i];
                    break;
                }
            }

            canHaveRival = rival == null ? false : true;
            // The cast truncates toward zero, so a rival at 120.7 against a player at 100 gives
            // 20.
            scoreToBeatRival = rival == null ? 0 : (int)(rival.userScore - player.userScore);
        }
    }

    [Serializable]
    public class LeaderboardUser : IComparable<LeaderboardUser> {
        public string usrid;
        public int userRank;
        public Texture2D userImage;
        public string userName;
        public float userScore;
        public string userFormattedScore;
        /// <summary>
        /// Orders by userRank ascending, and the three branches cover every pair of ints, so the -1
        /// starting value is always replaced. As an explicit implementation it is reachable only
        /// through IComparable&lt;LeaderboardUser&gt;, and a null other throws
        /// NullReferenceException.
        /// </summary>
        int IComparable<LeaderboardUser>.CompareTo(LeaderboardUser other) {
            int retVal = -1;

            if (userRank < other.userRank) {
                retVal = -1;
            }
            else if (userRank > other.userRank) {
                retVal = 1;
            }
            else if (userRank == other.userRank) {
                retVal = 0;
            }

            return retVal;
        }
    }

    public class AchievementData {
        public string achievementTitle;

        [Multiline]
        public string descriptionBeforeAchievement;

        [Multiline]
        public string descriptionAfterAchievement;

        public Texture2D achievementImage;

        public int achievementWorth;

        public bool hasItBeenCompleted;

        public bool isItHidden;

        /// <summary>
        /// Range only limits the inspector slider; code can still assign values outside 0..1.
        /// </summary>
        [Range(0f, 1f)]
        public float completionPart;
    }
}
