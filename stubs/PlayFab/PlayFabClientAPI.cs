// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): a game server kept in memory. Accounts
// (register, log in, Facebook log in that may create the account), account info with e-mail, recovery mail for a known
// address, title news, player statistics and leaderboards sorted by value with zero-based positions, around the
// player or from a start position. Errors for a wrong password, an unknown e-mail or no login. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode { InvalidParams, InvalidUsernameOrPassword, AccountNotFound, UsernameNotAvailable, EmailAddressNotAvailable, InvalidFacebookToken, NotAuthenticated }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    /// <summary>The server's own side, for a test or a driving program: a clean server, title news.</summary>
    public static class PlayFabStandIn
    {
        internal class Account
        {
            public string PlayFabId, Username, Email, Password, DisplayName, FacebookId;
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        internal static readonly List<Account> accounts = new List<Account>();
        internal static readonly List<TitleNewsItem> news = new List<TitleNewsItem>();
        internal static Account session;

        public static void Reset()
        {
            accounts.Clear();
            news.Clear();
            session = null;
        }

        /// <summary>Another player, as a title's server would add one: a new account with this display name and value of
        /// the statistic. The client's session stays as it is.</summary>
        public static string AddPlayer(string displayName, string statistic, int value)
        {
            var a = NewAccount();
            a.DisplayName = displayName;
            a.Statistics[statistic] = value;
            return a.PlayFabId;
        }

        public static void AddTitleNews(string title, string body) =>
            news.Insert(0, new TitleNewsItem { Title = title, Body = body, Timestamp = DateTime.UtcNow, NewsId = "news" + news.Count });

        internal static Account NewAccount()
        {
            // Ids are derived from the current account count, so after Reset the same ids are
            // handed out again, unlike PlayFab, where a player's id stays unique.
            var a = new Account { PlayFabId = (0x5A3C0000 + accounts.Count * 7919).ToString("X") };
            accounts.Add(a);
            return a;
        }
    }

    public static class PlayFabClientAPI
    {
        /// <summary>
        /// Runs the check and, only when it gives null, the result function and the callback, all
        /// before the calling API method returns. Callbacks therefore arrive synchronously and in
        /// call order, whereas the PlayFab SDK sends an HTTP request and calls back later. Side
        /// effects such as a new account or a new session never happen on an error.
        /// </summary>
        static void Answer<T>(string call, Func<PlayFabError> check, Func<T> result, Action<T> ok, Action<PlayFabError> fail)
        {
            PlayFabError error = check();
            Debug.Log("PlayFab " + call + ": " + (error == null ? "ok" : error.GenerateErrorReport()));
            if (error == null) ok?.Invoke(result());
            else fail?.Invoke(error);
        }

        static PlayFabError Err(PlayFabErrorCode code, string message) => new PlayFabError { Error = code, ErrorMessage = message };

        static PlayFabError NeedLogin() => PlayFabStandIn.session == null ? Err(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method") : null;

        /// <summary>A new account, logged in.</summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var all = PlayFabStandIn.accounts;
            Answer("RegisterPlayFabUser " + request.Username, () =>
                string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Password) ? Err(PlayFabErrorCode.InvalidParams, "Username, Email and Password are required")
                : request.Password.Length < 6 ? Err(PlayFabErrorCode.InvalidParams, "Password must be at least 6 characters")
                : all.Any(a => a.Username == request.Username) ? Err(PlayFabErrorCode.UsernameNotAvailable, "Username not available")
                : all.Any(a => a.Email == request.Email) ? Err(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available")
                : null,
                () =>
                {
                    var a = PlayFabStandIn.NewAccount();
                    a.Username = request.Username;
                    a.Email = request.Email;
                    a.Password = request.Password;
                    a.DisplayName = request.DisplayName;
                    PlayFabStandIn.session = a;
                    return new RegisterPlayFabUserResult { PlayFabId = a.PlayFabId, Username = a.Username };
                }, resultCallback, errorCallback);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var account = PlayFabStandIn.accounts.FirstOrDefault(a => a.Username == request.Username && a.Username != null);
            Answer("LoginWithPlayFab " + request.Username, () =>
                account == null || account.Password != request.Password ? Err(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password") : null,
                () =>
                {
                    PlayFabStandIn.session = account;
                    return new LoginResult { PlayFabId = account.PlayFabId };
                }, resultCallback, errorCallback);
        }

        /// <summary>The token is checked with Facebook (the Facebook stand-in); an unknown user gets a new account
        /// when CreateAccount is set.</summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string facebookId = Facebook.Unity.FacebookStandIn.UserOfToken(request.AccessToken);
            var account = facebookId == null ? null : PlayFabStandIn.accounts.FirstOrDefault(a => a.FacebookId == facebookId);
            Answer("LoginWithFacebook", () =>
                facebookId == null ? Err(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token")
                : account == null && request.CreateAccount != true ? Err(PlayFabErrorCode.AccountNotFound, "User not found")
                : null,
                () =>
                {
                    bool created = account == null;
                    if (created) (account = PlayFabStandIn.NewAccount()).FacebookId = facebookId;
                    PlayFabStandIn.session = account;
                    return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
                }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var a = PlayFabStandIn.session;
            // The request has no fields here, so this always describes the logged-in account.
            // PlayFab's request can also look up another player by PlayFabId, Username, Email or
            // TitleDisplayName.
            Answer("GetAccountInfo", NeedLogin, () => new GetAccountInfoResult
            {
                AccountInfo = new UserAccountInfo { PlayFabId = a.PlayFabId, Username = a.Username, PrivateInfo = new UserPrivateAccountInfo { Email = a.Email } }
            }, resultCallback, errorCallback);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("SendAccountRecoveryEmail " + request.Email, () =>
                PlayFabStandIn.accounts.Any(a => a.Email != null && a.Email == request.Email) ? null : Err(PlayFabErrorCode.AccountNotFound, "No account with e-mail " + request.Email),
                () =>
                {
                    Debug.Log("PlayFab: recovery mail sent to " + request.Email);
                    return new SendAccountRecoveryEmailResult();
                }, resultCallback, errorCallback);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetTitleNews", () => null, () => new GetTitleNewsResult { News = PlayFabStandIn.news.Take(request.Count ?? 10).ToList() }, resultCallback, errorCallback);
        }

        /// <summary>Each update sets the statistic to the value given.</summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("UpdatePlayerStatistics", NeedLogin, () =>
            {
                // The last value sent always wins here. In PlayFab, clients may post statistics
                // only when the title allows it, and each statistic's aggregation method (Last,
                // Min, Max or Sum) can keep the old value.
                foreach (StatisticUpdate u in request.Statistics) PlayFabStandIn.session.Statistics[u.StatisticName] = u.Value;
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetPlayerStatistics", NeedLogin, () => new GetPlayerStatisticsResult
            {
                Statistics = PlayFabStandIn.session.Statistics.Where(s => request.StatisticNames == null || request.StatisticNames.Contains(s.Key))
                    .Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList()
            }, resultCallback, errorCallback);
        }

        /// <summary>Everyone with the statistic, highest value first (earlier accounts first on a tie), positions from 0.</summary>
        static List<PlayerLeaderboardEntry> Board(string statistic) =>
            PlayFabStandIn.accounts.Where(a => a.Statistics.ContainsKey(statistic)).OrderByDescending(a => a.Statistics[statistic])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[statistic], Position = i }).ToList();

        static int Count(int? max) => Math.Min(100, max ?? 10);

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetLeaderboard from " + request.StartPosition, () => NeedLogin() ?? (request.StartPosition < 0 ? Err(PlayFabErrorCode.InvalidParams, "StartPosition must be 0 or more") : null),
                () => new GetLeaderboardResult { Leaderboard = Board(request.StatisticName).Skip(request.StartPosition).Take(Count(request.MaxResultsCount)).ToList() },
                resultCallback, errorCallback);
        }

        /// <summary>A page with the player in its middle; a player without the statistic is last, with 0.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetLeaderboardAroundPlayer", NeedLogin, () =>
            {
                var board = Board(request.StatisticName);
                var me = PlayFabStandIn.session;
                int mine = board.FindIndex(e => e.PlayFabId == me.PlayFabId);
                if (mine < 0) board.Add(new PlayerLeaderboardEntry { PlayFabId = me.PlayFabId, DisplayName = me.DisplayName, StatValue = 0, Position = mine = board.Count });
                int count = Count(request.MaxResultsCount);
                int start = Math.Max(0, Math.Min(mine - (count - 1) / 2, board.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
            }, resultCallback, errorCallback);
        }
    }
}

namespace PlayFab.ClientModels
{
    public class RegisterPlayFabUserRequest { public string TitleId, DisplayName, Email, Username, Password; }
    public class RegisterPlayFabUserResult { public string PlayFabId, Username; }
    public class LoginWithPlayFabRequest { public string TitleId, Username, Password; }
    public class LoginWithFacebookRequest { public string TitleId, AccessToken; public bool? CreateAccount; }
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; }
    public class GetAccountInfoRequest { }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UserAccountInfo { public string PlayFabId, Username; public UserPrivateAccountInfo PrivateInfo; }
    public class UserPrivateAccountInfo { public string Email; }
    public class SendAccountRecoveryEmailRequest { public string Email, TitleId; }
    public class SendAccountRecoveryEmailResult { }
    public class GetTitleNewsRequest { public int? Count; }
    public class GetTitleNewsResult { public List<TitleNewsItem> News; }
    public class TitleNewsItem { public string NewsId, Title, Body; public DateTime Timestamp; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetPlayerStatisticsRequest { public List<string> StatisticNames; }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue, Position; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
}
