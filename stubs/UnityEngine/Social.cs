// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms; Unity does not run here): the
// active platform and the calls the game's Google/Apple wrapper makes. The default platform is Unity's "Local" one: a
// user on this machine who signs in, scores kept per leaderboard and achievement progress kept as reported, loads
// answered from what was reported, the default UIs logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ??= new Local();
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => Active.LoadAchievementDescriptions(callback);

        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);

        /// <summary>
        /// Unity's Social also has LoadScores by leaderboard id; here scores load only through a
        /// board from CreateLeaderboard.
        /// </summary>
        public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        ILeaderboard CreateLeaderboard();
        void LoadScores(ILeaderboard board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also has friends, underage and LoadFriends; this user offers only
    /// sign-in.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    /// <summary>
    /// Unity's ILeaderboard also has user scope, time scope, range, title and maxRange filters;
    /// this one has only an id, so a load returns every score on the board.
    /// </summary>
    public interface ILeaderboard
    {
        string id { get; set; }
        IScore localUserScore { get; }
        IScore[] scores { get; }
        bool loading { get; }
        void LoadScores(Action<bool> callback);
    }

    /// <summary>
    /// Unity's IAchievement also lets id and percentCompleted be set and has hidden,
    /// lastReportedDate and its own ReportProgress; progress is reported here only through
    /// Social.ReportProgress.
    /// </summary>
    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    /// <summary>Unity's local platform: one user on this machine; what was reported is what loads answer.</summary>
    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public string userName { get; set; }
            public string id { get; set; }
            public Texture2D image { get; set; }
            public bool authenticated { get; set; }
            public Local platform;
            public void Authenticate(Action<bool> callback) => platform.Authenticate(callback);
        }

        class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string formattedValue => value.ToString();
            public string userID { get; set; }
            public int rank { get; set; }
        }

        class Board : ILeaderboard
        {
            public Local platform;
            public string id { get; set; }
            public IScore localUserScore { get; set; }
            public IScore[] scores { get; set; } = new IScore[0];
            public bool loading { get; set; }
            public void LoadScores(Action<bool> callback) => platform.LoadScores(this, callback);
        }

        class Achievement : IAchievement, IAchievementDescription
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100;
            public string title => id;
            public Texture2D image => null;
            public string achievedDescription => id + " unlocked";
            public string unachievedDescription => "Unlock " + id;
            public bool hidden => false;
            public int points => 0;
        }

        readonly User user;
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        readonly List<Achievement> achievements = new List<Achievement>();

        public Local()
        {
            user = new User { platform = this, id = "local-" + SystemInfo.deviceUniqueIdentifier.Substring(0, 8), userName = Environment.UserName };
        }

        public ILocalUser localUser => user;

        protected virtual void Log(string text) => Debug.Log(text);

        protected virtual void Authenticate(Action<bool> callback)
        {
            user.authenticated = true;
            Log(GetType().Name + ": signed in as " + user.userName + " (" + user.id + ")");
            callback?.Invoke(true);
        }

        /// <summary>A board keeps each user's best score.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, long>();
            scores[user.id] = scores.TryGetValue(user.id, out long old) ? Math.Max(old, score) : score;
            Log(GetType().Name + ": score " + score + " reported to " + board);
            callback?.Invoke(true);
        }

        /// <summary>Progress is a percentage; it never goes back.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            Achievement a = achievements.FirstOrDefault(x => x.id == achievementID);
            if (a == null) achievements.Add(a = new Achievement { id = achievementID });
            a.percentCompleted = Math.Min(100, Math.Max(a.percentCompleted, progress));
            Log(GetType().Name + ": achievement " + achievementID + " at " + a.percentCompleted + "%");
            callback?.Invoke(true);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            callback?.Invoke(user.authenticated ? achievements.ToArray() : new IAchievementDescription[0]);

        public void LoadAchievements(Action<IAchievement[]> callback) =>
            callback?.Invoke(user.authenticated ? achievements.ToArray() : new IAchievement[0]);

        /// <summary>Only this machine's user is known.</summary>
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) =>
            callback?.Invoke(userIDs.Where(i => i == user.id).Select(i => (IUserProfile)user).ToArray());

        public ILeaderboard CreateLeaderboard() => new Board { platform = this };

        /// <summary>Scores from best to worst, ranked from 1.</summary>
        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            var b = (Board)board;
            if (!user.authenticated || b.id == null) { callback?.Invoke(false); return; }
            boards.TryGetValue(b.id, out var scores);
            b.scores = (scores ?? new Dictionary<string, long>()).OrderByDescending(s => s.Value)
                .Select((s, i) => (IScore)new Score { leaderboardID = b.id, userID = s.Key, value = s.Value, rank = i + 1 }).ToArray();
            b.localUserScore = b.scores.FirstOrDefault(s => s.userID == user.id);
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI() =>
            Log(GetType().Name + ": achievements UI: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => a.id + " " + a.percentCompleted + "%"))));

        public void ShowLeaderboardUI() =>
            Log(GetType().Name + ": leaderboard UI: " + (boards.Count == 0 ? "no scores" : string.Join("; ", boards.Select(b => b.Key + ": " + string.Join(", ", b.Value.OrderByDescending(s => s.Value).Select(s => s.Key + " " + s.Value))))));
    }
}
