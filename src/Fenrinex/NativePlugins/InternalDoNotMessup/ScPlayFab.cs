/*
 * Wraps the PlayFab client API for registration, username and Facebook login, password recovery,
 * title news, a coin statistic and leaderboards, and turns each asynchronous reply into a small
 * result object passed to a caller-supplied callback. Login and LoginFB record the player's
 * PlayFab ID, the login method and, for Facebook, the first name. ProcessLD later reads that state
 * to recognise the current player in leaderboard pages and store that row in player. Only
 * Register, the two logins and RequestPassword send the title ID; the other requests rely on the
 * session a prior login has opened. A null callback is skipped.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;
using UnityEngine;
namespace Fenrinex.NativePlugins.InternalDoNotMessup
{
    [System.Serializable]
    public class ScPlayFab
    {
        /// <summary>
        /// PlayFab ID from the latest successful Login or LoginFB; ProcessLD compares each
        /// leaderboard row against it to find the current player.
        /// </summary>
        public string playfabIDPlayer;

        /// <summary>
        /// First name read from Facebook after LoginFB and cleared by Login; ProcessLD shows it
        /// instead of the PlayFab display name on the player's own row when loggedInMethod is
        /// Facebook.
        /// </summary>
        public string facebookNamePlayer;

        /// <summary>
        /// Last leaderboard row that matched playfabIDPlayer; it keeps its earlier value when a
        /// fetched page does not contain the player.
        /// </summary>
        public LeaderboardUser player;

        /// <summary>
        /// Set by whichever login last succeeded; ProcessLD checks it to decide whether the
        /// Facebook name replaces the display name.
        /// </summary>
        public LoginMethod loggedInMethod;



        /// <summary>
        /// Title sent with the registration, login and recovery requests; a value set in the
        /// inspector replaces this initializer.
        /// </summary>
        [SerializeField]
        private string titleID = "YOUR_PLAYFAB_TITLE_ID";

        /// <summary>
        /// Statistic name used by every coin write, coin read and leaderboard query, so all of them
        /// address the same server statistic and must change together.
        /// </summary>
        [SerializeField]
        private string coinLeaderboardName = "Coins";

        /// <summary>
        /// Internal, so instances are created only inside this assembly, as the SocialModule
        /// constructor does.
        /// </summary>
        internal ScPlayFab() { }

        /// <summary>
        /// Creates a PlayFab account and reports only success plus an error report. It records no
        /// session state: playfabIDPlayer and loggedInMethod stay unchanged, so leaderboard player
        /// matching needs a later Login or LoginFB.
        /// </summary>
        public void Register(string displayName, string userName, string email, string password, System.Action<PlayFabResultGen> OnRegister)
        {
			// One result object is filled by whichever of the two handlers runs and is then passed
			// to the callback.
			PlayFabResultGen resultData = new PlayFabResultGen ();


            RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest ();
            request.TitleId = titleID;
            request.DisplayName = displayName;
		    Debug.Log("reg display name: "+displayName);
            request.Email = email;
            request.Username = userName;
            request.Password = password;

            PlayFabClientAPI.RegisterPlayFabUser (request, (PlayFab.ClientModels.RegisterPlayFabUserResult obj) => {
                resultData.success = true;
                resultData.errorMsgIfAny = string.Empty;

                if(OnRegister != null)
                    OnRegister(resultData);
            }, (PlayFab.PlayFabError obj) => {
                resultData.success = false;
                resultData.errorMsgIfAny = "Registration failed! error: " + obj.GenerateErrorReport();

                if(OnRegister != null)
                    OnRegister(resultData);
            });
        }

        /// <summary>
        /// On success it stores the PlayFab ID, marks the login as Playfab and clears
        /// facebookNamePlayer, so a name from an earlier Facebook login does not appear on the
        /// leaderboard. On failure none of this state changes.
        /// </summary>
        public void Login(string userName, string password, System.Action<PlayFabLoginResult> OnLogin)
        {
            LoginWithPlayFabRequest request = new LoginWithPlayFabRequest ();
            request.TitleId = titleID;
            request.Username = userName;
            request.Password = password;

            PlayFabLoginResult resultData = new PlayFabLoginResult ();

            PlayFabClientAPI.LoginWithPlayFab (request, (PlayFab.ClientModels.LoginResult obj) => {
                playfabIDPlayer = obj.PlayFabId;
            
                loggedInMethod = LoginMethod.Playfab;
                facebookNamePlayer = string.Empty;

                resultData.success = true;
                resultData.errorMsgIfAny = string.Empty;
                resultData.playfabID = obj.PlayFabId;

                if(OnLogin != null)
                    OnLogin(resultData);
            }, (PlayFab.PlayFabError obj) => {
                resultData.success = false;
                resultData.errorMsgIfAny = "login failure! error: " + obj.GenerateErrorReport();

                if(OnLogin != null)
                    OnLogin(resultData);
            });
        }

        /// <summary>
        /// CreateAccount = true lets PlayFab create a new account when none is linked to this
        /// Facebook user yet, so this call also serves as registration.
        /// </summary>
        public void LoginFB(string accessToken, System.Action<PlayFabLoginResult> OnLogin)
        {
            PlayFab.ClientModels.LoginWithFacebookRequest request = new LoginWithFacebookRequest ();
            request.TitleId = titleID;
            request.AccessToken = accessToken;
            request.CreateAccount = true;

            PlayFabLoginResult resultData = new PlayFabLoginResult ();

            PlayFabClientAPI.LoginWithFacebook (request, (PlayFab.ClientModels.LoginResult obj) => {
                playfabIDPlayer = obj.PlayFabId;
                loggedInMethod = LoginMethod.Facebook;
                // OnLogin is not raised right after the PlayFab login. It is raised only when this
                // name lookup returns, so the caller sees the name already stored.
                FB.API("/me?fields=first_name", HttpMethod.GET, fbResult => {

                    // The name is taken only when the Graph call succeeded and the SDK still
                    // reports a login. Otherwise facebookNamePlayer keeps its previous value, and
                    // the PlayFab login is still reported as successful below.
                    if(fbResult.Error == null && FB.IsLoggedIn){

                        IDictionary<string, object> fbData = fbResult.ResultDictionary;

                        string firstName = fbData["first_name"].ToString();

                        Debug.Log("your name is: "+firstName);

                        facebookNamePlayer = firstName;

                        
                    }

                    resultData.success = true;
                    resultData.errorMsgIfAny = string.Empty;
                    resultData.playfabID = obj.PlayFabId;

                    if(OnLogin != null)
                        OnLogin(resultData);

                });
            }, (PlayFab.PlayFabError obj) => {
                // A PlayFab failure skips the name lookup, and playfabIDPlayer and loggedInMethod
                // keep their earlier values.
                resultData.success = false;
                resultData.errorMsgIfAny = "login failure! error: " + obj.GenerateErrorReport();

                if(OnLogin != null)
                    OnLogin(resultData);
            });
        }

        /// <summary>
        /// Reads the logged-in account's username and private email.
        /// </summary>
        public void GetAccountInfo(System.Action<PlayFabAccountInfoResult> OnGetInfo)
        {
            GetAccountInfoRequest request = new GetAccountInfoRequest ();

            PlayFabAccountInfoResult resultData = new PlayFabAccountInfoResult ();

            PlayFabClientAPI.GetAccountInfo (request, (PlayFab.ClientModels.GetAccountInfoResult obj) => {
                resultData.userName = obj.AccountInfo.Username;
                resultData.email = obj.AccountInfo.PrivateInfo.Email;
                resultData.success = true;
                resultData.errorMsgIfAny = string.Empty;

                if(OnGetInfo != null)
                    OnGetInfo(resultData);
            }, (PlayFab.PlayFabError obj) => {
                // On failure both fields are set to empty strings rather than left null, so the
                // callback can read them without null checks.
                resultData.userName = resultData.email = string.Empty;
                resultData.success = false;
                resultData.errorMsgIfAny = "could not get account info: " + obj.GenerateErrorReport();

                if(OnGetInfo != null)
                    OnGetInfo(resultData);
            });
        }

        public void RequestPassword(string emailID, System.Action<PlayFabResultGen> OnRequest)
        {


            // An empty string sends nothing and never invokes OnRequest, so a caller waiting for
            // the callback gets no reply. A null address passes this check and is sent.
            if (emailID != string.Empty) {

                PlayFab.ClientModels.SendAccountRecoveryEmailRequest request = new SendAccountRecoveryEmailRequest ();
                request.Email = emailID;
                request.TitleId = titleID;

                PlayFabResultGen resultData = new PlayFabResultGen ();


                PlayFabClientAPI.SendAccountRecoveryEmail (request, (PlayFab.ClientModels.SendAccountRecoveryEmailResult result) => {
                    resultData.success = true;
                    resultData.errorMsgIfAny = string.Empty;

                    if(OnRequest != null)
                        OnRequest(resultData);
                }, (PlayFab.PlayFabError error) => {
                    resultData.success = false;
                    resultData.errorMsgIfAny = "password req error: " + error.GenerateErrorReport();

                    if(OnRequest != null)
                        OnRequest(resultData);
                });
            }
        }

        public void GetNews(System.Action<PlayFabNewsResult> OnGetNews)
        {
            GetTitleNewsRequest request = new GetTitleNewsRequest ();

            PlayFabNewsResult resultData = new PlayFabNewsResult ();

            PlayFabClientAPI.GetTitleNews (request, (PlayFab.ClientModels.GetTitleNewsResult obj) => {

                // Each news item's title, body and timestamp are copied into the game's own entry
                // type in the server's order, then stored as an array in PlayFabNews.
                var entryList = new List<PlayfabNewsElement>();

                PlayFabNews pNews = new PlayFabNews ();

                for(int i = 0; i < obj.News.Count; i++){

                    PlayfabNewsElement entry = new PlayfabNewsElement();

                    entry.newsTitle = obj.News[i].Title;
                    entry.newsBody = obj.News[i].Body;
                    entry.createdTime = obj.News[i].Timestamp;

                    entryList.Add(entry);

                }

                pNews.newsList = entryList.ToArray();

                resultData.success = true;
                resultData.errorMsgIfAny = string.Empty;
                resultData.newsData = pNews;

                if(OnGetNews != null)
                    OnGetNews(resultData);
            }, (PlayFab.PlayFabError obj) => {
                resultData.success = false;
                resultData.errorMsgIfAny = "get news failed! error:" + obj.GenerateErrorReport();
                // newsData is null on failure, so callers must check success before reading it.
                resultData.newsData = null;

                if(OnGetNews != null)
                    OnGetNews(resultData);
            });
        }

        public void SetCoinsOfThisPlayer(int coin, System.Action<PlayFabResultGen> OnSave)
        {
            PlayFab.ClientModels.UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest ();
            request.Statistics = new List<PlayFab.ClientModels.StatisticUpdate> ();

            PlayFab.ClientModels.StatisticUpdate newStat = new StatisticUpdate ();

            // A one-item update that sends coin as the value of the coin statistic for the
            // logged-in player.
            newStat.StatisticName = coinLeaderboardName;
            newStat.Value = coin;
            request.Statistics.Add (newStat);

            PlayFabResultGen resultData = new PlayFabResultGen ();

            PlayFabClientAPI.UpdatePlayerStatistics (request, (PlayFab.ClientModels.UpdatePlayerStatisticsResult obj) => {
                resultData.success = true;
                resultData.errorMsgIfAny = string.Empty;

                if(OnSave != null)
                    OnSave(resultData);

                // This log runs after the callback, so it appears after anything the callback
                // logs.
                Debug.Log(coin+" coins has been added");
            }, (PlayFab.PlayFabError obj) => {
                resultData.success = false;
                resultData.errorMsgIfAny = "error set-coin:" + obj.GenerateErrorReport();

                if(OnSave != null)
                    OnSave(resultData);

                Debug.Log(coin+" coins has NOT been added");
            });
        }

        public void GetCoinsOfThisPlayer(System.Action<PlayFabCoinGetResult> OnGetCoins)
        {
            PlayFab.ClientModels.GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest ();
            request.StatisticNames = new List<string> (){ coinLeaderboardName };

            // -1 means no value. It is returned on failure, and also on success when the player
            // has no coin statistic yet; for example, an account that never saved coins gets
            // success = true with coinNum = -1.
            int coinCount = -1;

            PlayFabCoinGetResult resultData = new PlayFabCoinGetResult ();

            PlayFabClientAPI.GetPlayerStatistics (request, (PlayFab.ClientModels.GetPlayerStatisticsResult obj) => {
                // Only the first statistic with the coin name is used; break ends the scan there.
                foreach(var eachStat in obj.Statistics){
                    if(eachStat.StatisticName == coinLeaderboardName){
                        coinCount = eachStat.Value;
                        break;
                    }
                }


                resultData.success = true;
                resultData.errorMsgIfAny = string.Empty;
                resultData.coinNum = coinCount;

                if(OnGetCoins != null)
                    OnGetCoins(resultData);
            }, (PlayFab.PlayFabError obj) => {
                resultData.success = false;
                resultData.errorMsgIfAny = "get coin failed! error: "+obj.GenerateErrorReport();
                resultData.coinNum = coinCount;

                if(OnGetCoins != null)
                    OnGetCoins(resultData);
            });
        }

        public void GetLeaderBoard(int entryCountMax100, System.Action<PlayFabLeaderboardResult> OnGet)
        {
            // Fetches up to entryCountMax100 rows around the logged-in player; the count is passed
            // through unchanged as MaxResultsCount.
            PlayFabClientAPI.GetLeaderboardAroundPlayer (new GetLeaderboardAroundPlayerRequest (){ StatisticName = coinLeaderboardName, MaxResultsCount = entryCountMax100 }, (PlayFab.ClientModels.GetLeaderboardAroundPlayerResult obj) => {

                // This loop is diagnostic only: rows with an empty display name are logged but
                // still go into the result with that empty name.
                foreach(var entry in obj.Leaderboard){
                    if(string.IsNullOrEmpty(entry.DisplayName))
                        Debug.Log("empty-display name: "+entry.DisplayName + " and position: " + entry.Position);
                }


                int fromRank = -1;
                int toRank = -1;
                LeaderboardData ld = new LeaderboardData();


                // ProcessLD fills the rank range and the user array and may update player.
                ProcessLD(obj.Leaderboard, ref fromRank, ref toRank, ref ld);



                PlayFabLeaderboardResult resultData = new PlayFabLeaderboardResult ();
                resultData.data = ld;
                resultData.failureMsgIfAny = string.Empty;
                resultData.fromPosition = fromRank;
                resultData.hasSucceed = true;
                resultData.toPosition = toRank;

                if(OnGet != null)
                    OnGet(resultData);

            }, (PlayFab.PlayFabError obj) => {

                // Both overloads route failures through FireFailCB_LD, so a failed fetch looks the
                // same to the caller.
                FireFailCB_LD(OnGet, obj);
            });
            
        }

        public void GetLeaderBoard(int fromPosition, int entryCountMax100, System.Action<PlayFabLeaderboardResult> OnGet)
        {
            PlayFab.ClientModels.GetLeaderboardRequest request = new GetLeaderboardRequest ();
            // fromPosition goes straight into StartPosition, which counts from zero, while the
            // returned ranks count from one. For example, fromPosition 0 with a count of 10 yields
            // ranks 1 to 10 when the board has that many rows.
            request.StartPosition = fromPosition;
            request.StatisticName = coinLeaderboardName;
            request.MaxResultsCount = entryCountMax100;

            Debug.LogWarning ("will request from: " + request.StartPosition + " max count: " + request.MaxResultsCount);

            PlayFabClientAPI.GetLeaderboard (request, (GetLeaderboardResult obj) => {

                foreach(var entry in obj.Leaderboard){
                    if(string.IsNullOrEmpty(entry.DisplayName))
                        Debug.Log("empty-display name: "+entry.DisplayName + " and position: " + entry.Position);
                }

                int fromRank = -1;
                int toRank = -1;
                LeaderboardData ld = new LeaderboardData();

                ProcessLD(obj.Leaderboard, ref fromRank, ref toRank, ref ld);

                PlayFabLeaderboardResult resultData = new PlayFabLeaderboardResult ();
                resultData.data = ld;
                resultData.failureMsgIfAny = string.Empty;
                resultData.fromPosition = fromRank;
                resultData.hasSucceed = true;
                resultData.toPosition = toRank;

                if(OnGet != null)
                    OnGet(resultData);

            }, (PlayFab.PlayFabError obj) => {

                FireFailCB_LD(OnGet, obj);
            });
        }

        /// <summary>
        /// PlayFab positions start at zero, so each rank is Position + 1, and fromRank and toRank
        /// come from the first and last rows in PlayFab's order. Example: rows at positions 4, 5
        /// and 6 give ranks 5, 6 and 7, fromRank 5 and toRank 7. A single row makes both equal.
        /// </summary>
        private void ProcessLD(List<PlayerLeaderboardEntry> entryList, ref int fromRank, ref int toRank, ref LeaderboardData ld)
        {
            var users = new List<LeaderboardUser>();

            // Resetting here makes an empty list yield -1 for both ranks and an empty array,
            // whatever the caller passed in.
            fromRank = -1;
            toRank = -1;

            for(int i = 0; i < entryList.Count; i++){
                if(i == 0){
                    fromRank = entryList[i].Position + 1;
                }

                if(i == entryList.Count - 1){
                    toRank = entryList[i].Position + 1;
                }

                LeaderboardUser eachUser = new LeaderboardUser ();

                eachUser.userName = entryList[i].DisplayName;
                eachUser.userRank = entryList[i].Position + 1;
                eachUser.usrid = entryList[i].PlayFabId;
                eachUser.userScore = entryList[i].StatValue;
                // No image is loaded here; userImage stays null for a caller to fill.
                eachUser.userImage = null;
                // Concatenating with an empty string turns the number into text; for example, 1200
                // becomes "1200".
                eachUser.userFormattedScore = eachUser.userScore + string.Empty;

                // The current player's row is found by PlayFab ID. With a Facebook login, its name
                // is replaced by the stored first name before it is kept in player.
                if(entryList[i].PlayFabId == playfabIDPlayer){

                    if(loggedInMethod == LoginMethod.Facebook){
                        eachUser.userName = facebookNamePlayer;
                    }

                    player = eachUser;
                }


                users.Add(eachUser);
            }

            // The order comes from LeaderboardUser's own comparison, not from PlayFab's order.
            // fromRank and toRank were already taken from the unsorted list.
            users.Sort();

            ld.allUsersSorted = users.ToArray();

        }

        /// <summary>
        /// Builds the failure result shared by both leaderboard overloads: no data, both positions
        /// -1, and PlayFab's error report as the message.
        /// </summary>
        private void FireFailCB_LD(System.Action<PlayFabLeaderboardResult> OnGet, PlayFabError error)
        {
            PlayFabLeaderboardResult resultData = new PlayFabLeaderboardResult ();

            resultData.data = null;
            resultData.fromPosition = resultData.toPosition = -1;
            resultData.hasSucceed = false;
            resultData.failureMsgIfAny = error.GenerateErrorReport();

            if(OnGet != null)
                OnGet(resultData);
        }



		 
    }
}
