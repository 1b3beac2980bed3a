/*
 * Exercises the social features end to end: the daily reward, the Facebook share reward, the
 * PlayFab-backed leaderboard and its row pool, Google Play sign-in and boards, and the plugin test
 * screens. Each test starts a scene through TestKit or Host, drives it by clicking, hitting,
 * typing or swiping named objects and advancing time. It then checks UI text, active state,
 * PlayerPrefs keys, balances and the lines collected in TestKit.Logs. Leaderboard tests seed
 * ranked players with PlayFabStandIn.AddPlayer after a reset, so every expected rank below follows
 * from the coins each test hands out.
 */
using System;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using Fenrinex.Leaderboard;
using Fenrinex.NativePlugins;
using Fenrinex.NativePlugins.Test;
using GooglePlayGames;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests
{
    static Text GetText(string name) => TestKit.Get<Text>(name);

    /// <summary>
    /// Uses activeInHierarchy, so an object counts as hidden when any parent is inactive, not only
    /// when it is itself switched off.
    /// </summary>
    static bool Active(string name) => Host.Find(name).activeInHierarchy;

    /// <summary>
    /// Takes the first MonoBehaviour on the object that implements IHitable and hits it from the
    /// right with the player's attacker. This is the same path a player attack takes, so it opens
    /// the reward box.
    /// </summary>
    static void Hit(string name) =>
        Host.Find(name).GetComponents<MonoBehaviour>().OfType<IHitable>().First().TakeAttackHit(Dir.RIGHT, PlayerManager.playerAttacker);

    /// <summary>
    /// Counts only exact matches, unlike the StartsWith filters used elsewhere for log lines that
    /// carry a variable tail.
    /// </summary>
    static int Count(string line) => TestKit.Logs.Count(l => l == line);

    /// <summary>
    /// Passing true includes inactive children, so rows whose parts are switched off can still be
    /// found and checked for activeSelf.
    /// </summary>
    static GameObject Child(GameObject go, string name) => go.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    [Fact]
    public void Start_FenrinexPluginsInitialisesGooglePlayFacebookAndPlayFab()
    {
        TestKit.Start("game");
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        Assert.True(FB.IsInitialized);
        Assert.NotNull(FenrinexPlugins.social.playfab);
        Assert.Contains("<color=green>Google play games system has been initialized!</color>", TestKit.Logs);
    }

    [Fact]
    public void DailyReward_HittingTheBoxShowsTheCardsAndClosingGrantsGemsAndFireflies()
    {
        TestKit.Start("game");
        Assert.True(Active("RewardBox.visualDR"));
        Hit("RewardBox");
        Host.Run(2f);

        Assert.False(Active("RewardBox"));
        Assert.Equal(HeroState.INGAME, PlayerManager.heroState);
        Assert.Equal("10", GetText("DailyRewardAnimator.gemtext").text);
        Assert.Equal("100", GetText("DailyRewardAnimator.flytext").text);
        Assert.True(Active("DailyRewardAnimator.card_flies"));
        Assert.True(PlayerPrefs.HasKey("LAST_CLAIM_DATE_DAILYREWARD"));
        // Claiming schedules notification 1 twice, and the count checks that both are scheduled.
        Assert.Equal(2, TestKit.Logs.Count(l => l.StartsWith("Notification 1 scheduled")));

        Host.Click("DailyRewardAnimator.endbtn");
        Assert.Equal(10, PlayerManager.GetGemBalance());
        Assert.Equal(100, PlayerManager.GetFireflyBalance());

        // A day after the claim, the next retry brings the box back.
        PlayerPrefs.SetString("LAST_CLAIM_DATE_DAILYREWARD", DateTime.Now.AddHours(-25).ToString("o", CultureInfo.InvariantCulture));
        UIHub.RestartGame(1);
        Host.Run(0.5f);
        Assert.True(Active("RewardBox") && Active("RewardBox.visualDR"));
    }

    [Theory]
    [InlineData(23.9, false)]
    [InlineData(24.01, true)]
    [InlineData(24 * 400, true)]
    public void DailyReward_TheBoxShowsOnlyOnceADayHasPassedSinceTheLastClaim(double hoursAgo, bool shown)
    {
        // Resets the host and clears every PlayerPrefs key so that only the claim date written
        // next affects whether the box shows on the first frame.
        Host.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("LAST_CLAIM_DATE_DAILYREWARD", DateTime.Now.AddHours(-hoursAgo).ToString("o", CultureInfo.InvariantCulture));
        Scenes.Load("game");
        Host.Frame();
        Assert.Equal(shown, Active("RewardBox"));
    }

    [Fact]
    public void FacebookShare_TheFirstShareShowsTheFiveGemRewardAndGrantsItOnClose()
    {
        TestKit.Start("game");
        Host.Click("FBShareControl.fbBtn");
        Assert.Equal("Share on FB and get 5 gems?", GetText("SimpleMessageManager.bodyText").text);
        Host.Click("SimpleMessageManager.mainButton");
        Host.Run(2f);

        Assert.Equal("5", GetText("DailyRewardAnimator.gemtext").text);
        // Unlike the daily reward, the share reward shows the gem card only, with 5 gems and no
        // fireflies.
        Assert.False(Active("DailyRewardAnimator.card_flies"));
        Assert.False(Active("FBShareControl"));
        Host.Click("DailyRewardAnimator.endbtn");
        Assert.Equal(5, PlayerManager.GetGemBalance());
        Assert.Equal(0, PlayerManager.GetFireflyBalance());
        // The first share logs exactly these two analytics events in this order: the dialogue
        // opening, then the rewarded success.
        Assert.Equal(new[] { "Analytics: fb_share / dialogue_opened", "Analytics: fb_share / success_rewarded" }, TestKit.Logs.Where(l => l.StartsWith("Analytics: fb_share")));
    }

    /// <summary>After the first reward a share goes straight to Facebook and only reports a repeat; a failed share
    /// keeps the button for a retry; a refused prompt shares nothing.</summary>
    [Theory]
    [InlineData("repeat", "success_repeat", false)]
    [InlineData("fail", "failure", true)]
    [InlineData("refuse", "click_cancel", true)]
    public void FacebookShare_OnlyTheFirstSuccessfulShareIsRewarded(string how, string report, bool buttonStays)
    {
        TestKit.Start("game");
        // Setting FB_SHARE_FLAG to 1 marks the first reward as already given, so the click skips
        // the prompt and goes straight to sharing.
        if (how == "repeat") PlayerPrefs.SetInt("FB_SHARE_FLAG", 1);
        if (how == "fail") FacebookStandIn.FailNextDialog("network error");
        Host.Click("FBShareControl.fbBtn");
        // The prompt appears only when no reward has been given yet; "refuse" cancels it, and
        // "fail" accepts it so that the failed dialog runs.
        if (how != "repeat") Host.Click(how == "refuse" ? "SimpleMessageManager.cancelButton" : "SimpleMessageManager.mainButton");
        Host.Run(1f);

        Assert.Equal("Analytics: fb_share / " + report, TestKit.Logs.Last(l => l.StartsWith("Analytics: fb_share")));
        Assert.Equal(buttonStays, Active("FBShareControl.fbBtn"));
        Assert.False(Active("DailyRewardAnimator.chest"));
        // Only the repeat case leaves the flag at 1, so a failed or refused share does not use up
        // the first reward.
        Assert.Equal(how == "repeat", PlayerPrefs.GetInt("FB_SHARE_FLAG") == 1);
    }

    /// <summary>
    /// Creates players P1 to P{count} with 100 coins per index, so Pn has n*100 coins and the
    /// ranking is P{count} down to P1.
    /// </summary>
    static void StartWithPlayers(int count)
    {
        PlayFabStandIn.Reset();
        TestKit.Start("game");
        for (int i = 1; i <= count; i++) PlayFabStandIn.AddPlayer("P" + i, "Coins", i * 100);
    }

    /// <summary>
    /// Reads only active rows under the content object, because rows sitting there but switched off
    /// are not shown. Each row is formatted as "rank name score".
    /// </summary>
    static string[] Rows() =>
        Host.Find("LeaderboardControl.content").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<ScoreRecord>()).Select(r => r.EntryRank.text + " " + r.EntryName.text + " " + r.EntryScore.text).ToArray();

    [Fact]
    public void Leaderboard_LogInSaveAScoreAndOpenTheBoardFromThreePlacesAboveThePlayer()
    {
        StartWithPlayers(12);
        Host.Click("LeaderboardLoginScore.loginFBbtn");
        Host.Frame();
        Assert.False(Active("LeaderboardLoginScore.beforeLoginUI"));
        Assert.True(Active("LeaderboardLoginScore.afterLoginUI"));
        // 650 coins puts the player between P7 (700) and P6 (600), at rank 7 of 13.
        LeaderboardLoginScore.instance.SaveScore(650, null);
        int coins = 0;
        LeaderboardLoginScore.instance.GetScore((n, ok) => coins = n);
        Assert.Equal(650, coins);

        Host.Click("LeaderboardControl.leaderboardBtn");
        // The board opens three ranks above the player: rank 7 minus 3 gives a first row of rank
        // 4, showing P9 with 900 coins.
        Assert.Equal(new[] { "No.4 P9 900", "No.5 P8 800", "No.6 P7 700", "No.7 " + FacebookStandIn.FirstName + " 650", "No.8 P6 600" }, Rows().Take(5));
        // A page holds ten rows, ranks 4 to 13, which runs to the last of the 13 entries.
        Assert.Equal(10, Rows().Length);
        // Waits for the player-entry animation to reach the player's rank, with a 5 second limit.
        Host.RunUntil(() => GetText("LeaderboardPlayerEntryAnimation.rankTXT").text == "No.7", 5f);

        Assert.Equal(1f, TestKit.Get<ScrollRect>("LeaderboardScrollAnimation").verticalNormalizedPosition);
        // The player's own row is found by its Facebook first name and carries the highlight
        // banner colour (1, 0.8, 0.2).
        Assert.Equal(new Color(1, 0.8f, 0.2f), Host.Find(FacebookStandIn.FirstName).GetComponent<ScoreRecord>().Banner.color);

        // A second reload before the first one's scroll began still shows the rows.
        Host.Click("LeaderboardControl.reloadLeaderboardBtn");
        Host.Click("LeaderboardControl.reloadLeaderboardBtn");
        Host.Run(5f);
        // After two quick reloads, every Text under the content object must be enabled again, so
        // no row is left hidden by the interrupted scroll.
        Assert.All(Host.Find("LeaderboardControl.content").GetComponentsInChildren<Text>(), t => Assert.True(t.enabled));
    }

    [Fact]
    public void Leaderboard_LoadingMoreAddsThePagesBelowAndAboveWithNoRankTwiceOrSkipped()
    {
        StartWithPlayers(50);
        Host.Click("LeaderboardLoginScore.loginFBbtn");
        Host.Frame();
        // 4650 coins ranks the player 5th, below P50 to P47 (5000 to 4700), so the first page
        // starts three ranks higher, at rank 2.
        LeaderboardLoginScore.instance.SaveScore(4650, null);
        Host.Click("LeaderboardControl.leaderboardBtn");
        Host.Run(3f);
        Host.Click("LeaderboardControl.reloadLeaderboardBtn");
        Assert.Equal("No.2 P49 4900", Rows()[0]);

        // Loading down adds the page below, so ranks 2 to 51 make 50 rows and end with P1 at 100
        // coins.
        Host.Click("LeaderboardControl.loadDownBtn");
        Assert.Equal(50, Rows().Length);
        Assert.Equal("No.51 P1 100", Rows().Last());
        // Only rank 1 remains above, so the second load up and the extra load down add nothing.
        // The check below proves that ranks 1 to 51 appear once each, in order.
        Host.Click("LeaderboardControl.loadUpBtn");
        Host.Click("LeaderboardControl.loadUpBtn");
        Host.Click("LeaderboardControl.loadDownBtn");
        Assert.Equal(Enumerable.Range(1, 51).Select(r => "No." + r), Rows().Select(r => r.Split(' ')[0]));
        Assert.Equal("No.1 P50 5000", Rows()[0]);
    }

    [Fact]
    public void Leaderboard_AReloadReusesThePooledRowsAndDropsTheHighlight()
    {
        StartWithPlayers(12);
        Host.Click("LeaderboardLoginScore.loginFBbtn");
        Host.Frame();
        LeaderboardLoginScore.instance.SaveScore(650, null);
        Host.Click("LeaderboardControl.leaderboardBtn");
        Host.Run(4f);
        string[] first = Rows();
        Host.Click("LeaderboardControl.reloadLeaderboardBtn");

        Assert.Equal(first, Rows());
        // "need to create." is logged once per new row, so ten logs in total mean the reload
        // reused the ten pooled rows instead of creating more.
        Assert.Equal(10, TestKit.Logs.Count(l => l == "need to create."));
        Assert.Equal(10, Host.Find("LeaderboardControl.content").transform.childCount);
        // After a reload the player's banner goes back to white, because the highlight is applied
        // only on the first opening animation.
        Assert.Equal(Color.white, Host.Find(FacebookStandIn.FirstName).GetComponent<ScoreRecord>().Banner.color);
    }

    [Fact]
    public void LeaderPool_AFreeRowIsHandedOutUntilMarkedInUseAndResetFreesOnlyTheShownRows()
    {
        TestKit.Start("game");
        Transform content = SceneKit.Make("content").transform, bin = SceneKit.Make("bin").transform;
        var pool = new LeaderPool(content, bin, Host.Find("LeaderboardControl.leaderEntryPrefab").transform);
        // A free entry is returned again and again until its isItFree flag is cleared, because
        // GetFreeEntry does not reserve it.
        LeaderEntryPool a = pool.GetFreeEntry();
        Assert.Same(a, pool.GetFreeEntry());
        a.isItFree = false;
        LeaderEntryPool b = pool.GetFreeEntry();
        Assert.NotSame(a, b);
        b.isItFree = false;
        // Only a goes under content, so only a counts as a current entry.
        a.itemTr.SetParent(content, false);

        Assert.Equal(new[] { a }, pool.GetCurrentEntries());
        // The reset moves every row under content back to the bin and marks it free. Entry b never
        // entered content, so it stays in use.
        pool.ResetCurrentEntries();
        Assert.Same(bin, a.itemTr.parent);
        Assert.True(a.isItFree);
        Assert.False(b.isItFree);
        Assert.Same(a, pool.GetFreeEntry());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GoogleLeaderboard_ReportsTheAccessSignsInAndShowsTheBoardUnlessSignInFails(bool cancel)
    {
        TestKit.Start("game");
        ((PlayGamesPlatform)Social.Active).cancelSignIn = cancel;
        Host.Click("GoogleLeaderboardControl");
        Host.Click("GoogleLeaderboardControl");

        // The access event is logged on both clicks, whatever the sign-in outcome.
        Assert.Equal(2, Count("Analytics: leaderboard_access / main_menu"));
        // A successful sign-in happens once, and the second click reuses it, while the board UI
        // opens on both clicks. A failed sign-in opens no board at all.
        Assert.Equal(cancel ? 0 : 1, TestKit.Logs.Count(l => l.StartsWith("PlayGamesPlatform: signed in")));
        Assert.Equal(cancel ? 0 : 2, TestKit.Logs.Count(l => l.StartsWith("PlayGamesPlatform: leaderboard UI")));
    }

    // Also ScPlayFab's rank numbering and the Facebook name.
    [Fact]
    public void ScPlayFab_AccountsCoinsNewsAndBothLeaderboardForms()
    {
        PlayFabStandIn.Reset();
        TestKit.Start("game");
        var pf = FenrinexPlugins.social.playfab;
        PlayFabResultGen gen = null;
        PlayFabLoginResult login = null;
        PlayFabCoinGetResult coins = null;
        PlayFabLeaderboardResult board = null;

        pf.Register("Ann", "ann", "ann@example.org", "secret1", r => gen = r);
        Assert.True(gen.success);
        pf.Login("ann", "wrong!!", r => login = r);
        Assert.StartsWith("login failure! error: InvalidUsernameOrPassword", login.errorMsgIfAny);
        pf.Login("ann", "secret1", r => login = r);
        Assert.Equal(pf.playfabIDPlayer, login.playfabID);
        pf.GetCoinsOfThisPlayer(r => coins = r);
        // A player who has never stored coins reads back -1, not 0.
        Assert.Equal(-1, coins.coinNum);
        pf.SetCoinsOfThisPlayer(350, r => gen = r);
        pf.GetCoinsOfThisPlayer(r => coins = r);
        Assert.Equal(350, coins.coinNum);
        pf.GetAccountInfo(r => Assert.Equal(("ann", "ann@example.org"), (r.userName, r.email)));
        pf.RequestPassword("ann@example.org", r => gen = r);
        Assert.True(gen.success);
        pf.RequestPassword("nobody@example.org", r => gen = r);
        Assert.StartsWith("password req error: AccountNotFound", gen.errorMsgIfAny);
        PlayFabStandIn.AddTitleNews("Season 2", "New heroes");
        pf.GetNews(r => Assert.Equal("Season 2: New heroes", r.newsData.newsList.Single().newsTitle + ": " + r.newsData.newsList.Single().newsBody));

        // Adds P1 to P14 with 100 to 1400 coins, which places the account holding 350 coins at
        // rank 12.
        for (int i = 1; i <= 14; i++) PlayFabStandIn.AddPlayer("P" + i, "Coins", i * 100);
        // The start position is zero-based and the result's range is one-based: start 4 with count
        // 10 gives ranks 5 to 14.
        pf.GetLeaderBoard(4, 10, r => board = r);
        Assert.Equal((5, 14), (board.fromPosition, board.toPosition));
        Assert.Equal(Enumerable.Range(5, 10), board.data.allUsersSorted.Select(u => u.userRank));
        // The single-argument form returns a window centred on the player: ranks 10 to 14, with
        // the player at rank 12 in the middle.
        pf.GetLeaderBoard(5, r => board = r);
        Assert.Equal(new[] { "P5", "P4", "Ann", "P3", "P2" }, board.data.allUsersSorted.Select(u => u.userName));
        Assert.Equal(12, pf.player.userRank);

        FacebookStandIn.FirstName = "Fbname";
        // A Facebook login makes that account current, so the 5000 coins set next go to it and
        // move it to rank 1, above P14.
        FB.LogInWithReadPermissions(null, r => pf.LoginFB(r.AccessToken.TokenString, l => login = l));
        Assert.True(login.success);
        pf.SetCoinsOfThisPlayer(5000, null);
        pf.GetLeaderBoard(0, 2, r => board = r);
        Assert.Equal(new[] { "No.1 Fbname", "No.2 P14" }, board.data.allUsersSorted.Select(u => "No." + u.userRank + " " + u.userName));
        pf.Login("ann", "secret1", r => login = r);
        pf.GetLeaderBoard(0, 1, r => board = r);
        // After switching back to the username account, the top entry still belongs to the
        // Facebook account, and its name reads back as null.
        Assert.Null(board.data.allUsersSorted.Single().userName);
        pf.GetLeaderBoard(-1, 5, r => board = r);
        // A negative start position fails, and both positions are set to -1.
        Assert.Equal((false, -1, -1), (board.hasSucceed, board.fromPosition, board.toPosition));
    }

    [Fact]
    public void LeaderboardUser_SortsByRankFromTheTop()
    {
        var users = new[] { 7, 2, 9, 2, 1 }.Select(r => new LeaderboardUser { userRank = r }).ToList();
        // Sort orders users by ascending userRank, so rank 1 comes first and equal ranks sit next
        // to each other.
        users.Sort();
        Assert.Equal(new[] { 1, 2, 2, 7, 9 }, users.Select(u => u.userRank));
    }

    [Theory]
    [InlineData(3, true, 2, 20)]
    [InlineData(1, false, 0, 0)]
    public void RivalInfo_IsThePlayerOneRankAboveAndTheTruncatedScoreGap(int playerRank, bool hasRival, int rivalRank, int gap)
    {
        TestKit.Start("game");
        string me = Social.localUser.id;
        // The scores run from rank 1 to rank 3. The local user's id is placed at playerRank, and
        // every other rank gets the id "u" plus its rank.
        var scores = new[] { 130.2f, 120.7f, 100f };
        var data = new LeaderboardData
        {
            allUsersSorted = Enumerable.Range(1, 3).Select(r => new LeaderboardUser { userRank = r, userScore = scores[r - 1], usrid = r == playerRank ? me : "u" + r }).ToArray()
        };
        LeaderboardUser player = null, rival = null;
        int scoreToBeat = -1;
        // The flag starts opposite to the expected result, and scoreToBeat starts at -1, so the
        // asserts prove the method writes both.
        bool canHaveRival = !hasRival;
        data.GetRivalScoreRelatedInfo(ref player, ref rival, ref scoreToBeat, ref canHaveRival);

        Assert.Equal(me, player.usrid);
        Assert.Equal(hasRival, canHaveRival);
        Assert.Equal(rivalRank, rival?.userRank ?? 0);
        // For rank 3, the rival is rank 2: 120.7 minus 100 is 20.7, which truncates to 20. For
        // rank 1 there is no one above, so there is no rival, the flag is false and the gap is 0.
        Assert.Equal(gap, scoreToBeat);
    }

    [Theory]
    [InlineData("Test_FB_AppRequest", "appRequestBtn", null, "success!")]
    [InlineData("Test_FB_ParticularFriend_AppRequest", "particularFriendAppRequestBtn", "userIDfield", "success!")]
    [InlineData("Test_FB_FeedShare", "feedShareBtn", "title", "feed share success!")]
    [InlineData("Test_FB_GetPhoto", "getProfilePicBtn", null, "player's profile picture has been acquired!")]
    [InlineData("Test_FB_PostPhoto", "postPhotoBtn", "status", "post photo success!")]
    [InlineData("Test_FB_PostStatus", "postStatusBtn", "postStatus", "success!")]
    [InlineData("Test_FB_ShareLink", "shareLinkBtn", "title", "feed share success!")]
    public void FacebookScreens_EachCallShowsSuccessOrTheErrorAndFreesItsButton(string screen, string button, string field, string success)
    {
        TestKit.Start("plugins");
        // Screens that need input get "1234" typed into their field before the call, so only the
        // injected failure can stop the first attempt.
        if (field != null) Host.Type(screen + "." + field, "1234");
        FacebookStandIn.FailNextDialog("dialog error");
        Host.Click(screen + "." + button);
        // The first call fails with the injected dialog error. The retry then shows the screen's
        // own success text, and the button must be clickable again afterwards.
        Assert.Equal("dialog error", GetText(screen + ".logView").text);
        Host.Click(screen + "." + button);
        Assert.Equal(success, GetText(screen + ".logView").text);
        Assert.True(TestKit.Get<Button>(screen + "." + button).interactable);
    }

    [Fact]
    public void FacebookScreens_AFriendRequestNeedsAnIdAndAStatusNeedsText()
    {
        TestKit.Start("plugins");
        // Both buttons are clicked with their input fields left empty, so each screen reports its
        // own validation error.
        Host.Click("Test_FB_ParticularFriend_AppRequest.particularFriendAppRequestBtn");
        Host.Click("Test_FB_PostStatus.postStatusBtn");
        Assert.Equal("invalid recipient id", GetText("Test_FB_ParticularFriend_AppRequest.logView").text);
        Assert.Equal("(#100) Missing message or attachment", GetText("Test_FB_PostStatus.logView").text);
    }

    [Fact]
    public void GoogleScreens_SignInScoreLeaderboardAndAchievements()
    {
        TestKit.Start("plugins");
        // Before sign-in, pushing a score fails, and loading the custom board logs that its data
        // is null.
        Host.Click("Test_Global_AddScoreToLeaderboard.addScoreBtn");
        Assert.Equal("score push failure!", GetText("Test_Global_AddScoreToLeaderboard.logView").text);
        Assert.True(Host.Click("Test_Global_LoadCustomLeaderboard.showCustomLeaderboardBtn"));
        Assert.Contains("'ldData' is null. This means callback says that the leaderboard data is null.", TestKit.Logs);
        Host.Click("Test_Global_Signin.signinBtn");
        Assert.Equal("Signin success!", GetText("Test_Global_Signin.logView").text);
        Host.Click("Test_Global_GetUserScore.getUserScoreBtn");
        // A signed-in user with no score yet reads back "none"; after one push, the score is 1.
        Assert.Equal("User's score is: none", GetText("Test_Global_GetUserScore.logView").text);
        Host.Click("Test_Global_AddScoreToLeaderboard.addScoreBtn");
        Host.Click("Test_Global_GetUserScore.getUserScoreBtn");
        Assert.Equal("User's score is: 1", GetText("Test_Global_GetUserScore.logView").text);

        Assert.False(Active("Test_Global_LoadCustomLeaderboard.leaderboard"));
        Assert.True(Host.Click("Test_Global_LoadCustomLeaderboard.showCustomLeaderboardBtn"));
        var row = Host.Find("Test_Global_LoadCustomLeaderboard.content").transform.GetChild(0);
        // Each custom board row is named after its rank and shows the user's id, rank, name and
        // "Score is:" text in child order.
        Assert.Equal("1", row.name);
        Assert.Equal(new[] { Social.localUser.id, "1", Social.localUser.userName, "Score is: 1" },
            row.GetComponentsInChildren<Text>().Select(t => t.text));

        Host.Click("Test_Global_UnlockAchievement.unlockAchievementBtn");
        // Each click on the incremental unlock adds 20%, so two clicks reach 40%, which shows as a
        // 0.4 fill on ach_1.
        Host.Click("Test_Global_UnlockIncrementalAchievement.unlockBtn");
        Host.Click("Test_Global_UnlockIncrementalAchievement.unlockBtn");
        Assert.Equal("incremental achievement succeed by 20%!", GetText("Test_Global_UnlockIncrementalAchievement.logView").text);
        Host.Click("Test_Global_LoadCustomAchievement.showCustomAchievementBtn");
        Assert.True(Active("Test_Global_LoadCustomAchievement.achievement"));
        Assert.True(Child(Host.Find("ach_0"), "Test_Global_AchievementView.tick").activeSelf);
        Assert.Equal(0.4f, Host.Find("ach_1").GetComponentInChildren<Image>().fillAmount, 3);

        Host.Click("Test_Global_ShowLeaderboardDefault.showLeaderboardBtn");
        Host.Click("Test_Global_ShowAchievementDefault.showAchievementBtn");
        // Both default views log what they show: the board with the local user's score of 1, and
        // the achievements at 100% and 40%.
        Assert.Contains("PlayGamesPlatform: leaderboard UI: LEADERBOARD_ID_PLACEHOLDER: " + Social.localUser.id + " 1", TestKit.Logs);
        Assert.Contains("PlayGamesPlatform: achievements UI: ACHIEVEMENT_ID_PLACEHOLDER 100%, INCREMENTAL_ACHIEVEMENT_ID_PLACEHOLDER 40%", TestKit.Logs);
    }

    [Theory]
    [InlineData(true, false, 50f, "", "", "", "")]
    [InlineData(false, true, 50f, "tick", "completion:1", "descriptionObj", "after")]
    [InlineData(false, false, 40f, "cross", "completion:0.4", "descriptionObj", "before")]
    [InlineData(false, false, 250f, "cross", "completion:1", "descriptionObj", "before")]
    public void AchievementRow_HiddenShowsOnlyTheTitleCompletedAFullBarElseTheProgress(bool hidden, bool completed, float part, string mark, string bar, string descriptionObj, string text)
    {
        TestKit.Start("plugins");
        var view = TestKit.Get<Test_Global_AchievementView>("Test_Global_AchievementView");
        view.Set(new AchievementData { achievementTitle = "Title", isItHidden = hidden, hasItBeenCompleted = completed, completionPart = part, descriptionBeforeAchievement = "before", descriptionAfterAchievement = "after" });
        // Returns the field's name when that child object is active and an empty string when it is
        // not, so combined marks compare as one string.
        string Of(string field) => Child(view.gameObject, "Test_Global_AchievementView." + field).activeSelf ? field : "";
        Image completion = Child(view.gameObject, "Test_Global_AchievementView.completionImg").GetComponent<Image>();

        Assert.Equal("Title", GetText("Test_Global_AchievementView.achievementTitle").text);
        Assert.Equal(mark, Of("tick") + Of("cross"));
        // The bar reads as "completion:" plus its fill in invariant culture, or as empty when its
        // object is inactive.
        Assert.Equal(bar, completion.gameObject.activeSelf ? "completion:" + completion.fillAmount.ToString(CultureInfo.InvariantCulture) : "");
        Assert.Equal(descriptionObj, Of("descriptionObj"));
        if (text != "") Assert.Equal(text, GetText("Test_Global_AchievementView.description").text);
    }

    // A drag's last frame can overshoot (elastic); the test mirrors that and clamps it
    [Theory]
    [InlineData(-1728f, 1.18f, 1f)]
    [InlineData(1152f, -0.12f, 0f)]
    [InlineData(288f, 0.25f, 0.25f)]
    public void ScrollTest_FollowsADragMirrorsThePositionAndClampsItToZeroToOne(float dragUp, float mirrored, float kept)
    {
        TestKit.Start("plugins");
        var scroll = TestKit.Get<ScrollRect>("Test_ScrollUnityFunctionality");
        Assert.Equal(0.39999998f, scroll.verticalNormalizedPosition);
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.Swipe(centre, centre + new Vector2(0, dragUp));
        var test = TestKit.Get<Test_ScrollUnityFunctionality>("Test_ScrollUnityFunctionality");
        // Reads the private field y by reflection, because the screen keeps the mirrored position
        // only there.
        Assert.Equal(mirrored, (float)typeof(Test_ScrollUnityFunctionality).GetField("y", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(test), 3);
        Assert.Equal(kept, scroll.verticalNormalizedPosition, 3);
    }
}
