using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Fenrinex.NativePlugins.InternalDoNotMessup
{
    /// <summary>
    /// Google Play Games or Game Center through UnityEngine.Social (the active platform): sign in,
    /// leaderboards and achievements, with the platform's own screens or data for a custom UI.
    /// </summary>
    [Serializable]
    public class ScGoogleOrApple
    {
        internal ScGoogleOrApple() { }

        public bool IsUserLoggedIn()
        {
            return Social.localUser.authenticated;
        }

        public void SignIn(Action<bool> OnSignIn)
        {
            Social.localUser.Authenticate((bool success) => {
                if (OnSignIn != null)
                    OnSignIn(success);
            });
        }

        public void ShowGlobalLeaderboardsDefaultUI()
        {
            Social.ShowLeaderboardUI();
        }

        public void ShowAchievementsDefaultUI()
        {
            Social.ShowAchievementsUI();
        }

        public void AddScoreToGlobalLeaderboard(string leaderboardID, long score, Action<bool> OnAdd)
        {
            Social.ReportScore(score, leaderboardID, (bool success) => {
                if (OnAdd != null)
                    OnAdd(success);
            });
        }

        /// <summary>
        /// Gives the player's formatted score, "none" when the player has no score there yet, or
        /// "unavailable" when the leaderboard could not be loaded.
        /// </summary>
        public void GetPlayerScoreOnGlobalLeaderboard(string leaderboardID, Action<string> OnGet)
        {
            ILeaderboard board = Social.CreateLeaderboard();
            board.id = leaderboardID;
            board.LoadScores((bool success) => {
                string score = !success ? "unavailable" : board.localUserScore == null ? "none" : board.localUserScore.formattedValue;
                if (OnGet != null)
                    OnGet(score);
            });
        }

        /// <summary>
        /// The users sorted by rank, with their names and pictures; null when the leaderboard could
        /// not be loaded.
        /// </summary>
        public void LoadGlobalLeaderboardForCustomUI(string leaderboardID, Action<LeaderboardData> OnLoad)
        {
            ILeaderboard board = Social.CreateLeaderboard();
            board.id = leaderboardID;
            board.LoadScores((bool success) => {
                if (!success) {
                    if (OnLoad != null)
                        OnLoad(null);
                    return;
                }
                Social.LoadUsers(board.scores.Select(s => s.userID).ToArray(), (IUserProfile[] profiles) => {
                    List<LeaderboardUser> users = new List<LeaderboardUser>();
                    foreach (IScore score in board.scores) {
                        IUserProfile profile = profiles.FirstOrDefault(p => p.id == score.userID);
                        users.Add(new LeaderboardUser() {
                            usrid = score.userID,
                            userRank = score.rank,
                            userName = profile != null ? profile.userName : score.userID,
                            userImage = profile != null ? profile.image : null,
                            userScore = score.value,
                            userFormattedScore = score.formattedValue
                        });
                    }
                    users.Sort();
                    if (OnLoad != null)
                        OnLoad(new LeaderboardData() { allUsersSorted = users.ToArray() });
                });
            });
        }

        /// <summary>
        /// One entry per achievement the platform describes. completionPart is the platform's
        /// percentage (0 to 100), as the achievement rows read it; a hidden achievement stays hidden
        /// until it has progress.
        /// </summary>
        public void LoadAchievementsForCustomUI(Action<AchievementData[]> OnLoad)
        {
            Social.LoadAchievementDescriptions((IAchievementDescription[] descriptions) => {
                Social.LoadAchievements((IAchievement[] achievements) => {
                    AchievementData[] data = descriptions.Select(d => {
                        IAchievement progress = achievements.FirstOrDefault(a => a.id == d.id);
                        return new AchievementData() {
                            achievementTitle = d.title,
                            descriptionBeforeAchievement = d.unachievedDescription,
                            descriptionAfterAchievement = d.achievedDescription,
                            achievementImage = d.image,
                            achievementWorth = d.points,
                            hasItBeenCompleted = progress != null && progress.completed,
                            isItHidden = d.hidden && progress == null,
                            completionPart = progress != null ? (float)progress.percentCompleted : 0f
                        };
                    }).ToArray();
                    if (OnLoad != null)
                        OnLoad(data);
                });
            });
        }

        public void UnlockAchievement(string achievementID, Action<bool> OnUnlock)
        {
            Social.ReportProgress(achievementID, 100.0, (bool success) => {
                if (OnUnlock != null)
                    OnUnlock(success);
            });
        }

        /// <summary>
        /// Adds percent to the achievement's progress, up to 100.
        /// </summary>
        public void UnlockAchievement(string achievementID, int percent, Action<bool> OnUnlock)
        {
            Social.LoadAchievements((IAchievement[] achievements) => {
                IAchievement current = achievements.FirstOrDefault(a => a.id == achievementID);
                double progress = Math.Min(100.0, (current != null ? current.percentCompleted : 0.0) + percent);
                Social.ReportProgress(achievementID, progress, (bool success) => {
                    if (OnUnlock != null)
                        OnUnlock(success);
                });
            });
        }
    }
}
