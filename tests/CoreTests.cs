/*
 * Drives the full game scene through the harness to check menus, counters, the hero shop, goals,
 * the retry flow, the rating prompt, sky clouds, power-ups and the hero carousel together. Each
 * test starts the game scene with TestKit.Start and lets the panels settle with Host.Run. It then
 * acts through clicks, swipes, GoalReporter reports and the static managers. Checks cover which
 * objects are active, the shown texts, PlayerPrefs and TestKit.Logs lines. KickOff and Retry wrap
 * the start of a run and a restart, each followed by the half second the panels need to move.
 * Several tests write PlayerPrefs before Retry so that the reloaded level reads them.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrinex.Cloud;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Uses activeInHierarchy, so an object also counts as hidden when any of its parents is
    /// inactive.
    /// </summary>
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    static string TextOf(string name) => TestKit.Get<Text>(name).text;

    /// <summary>The first hit of the player's attack; the gameplay that makes it is not part of these files.</summary>
    static void KickOff()
    {
        LevelManager.ReportKickOffeEvent(PlayerManager.playerAttacker);
        Host.Run(0.5f);
    }

    static void Retry()
    {
        // Every restart here goes through this call plus half a second, so PlayerPrefs written
        // just before it are read by the reloaded level.
        UIHub.RestartGame(1);
        Host.Run(0.5f);
    }

    [Fact]
    public void Start_StartPanelsFlyInAndTheDailyPushIsScheduledFor24Hours()
    {
        TestKit.Start("game");
        Host.Run(0.5f);

        Assert.True(Shown("FlierManager.startPanelFlier") && Shown("OpenHeroShopButton") && Shown("OpenMarketButton"));
        Assert.True(Shown("GemCountAutoLoader"));
        Assert.False(Shown("PauseButton"));
        Assert.Equal(HeroState.INITIAL, PlayerManager.heroState);
        // Pending entry 1 is the daily reward, due after 86400000 ms, which is 24 hours.
        Assert.Equal(86400000, LocalNotification.pending[1].delayMs);
        Assert.Equal("Daily reward!", LocalNotification.pending[1].title);
        // No log line during start-up may mention an exception.
        Assert.DoesNotContain(TestKit.Logs, l => l.Contains("Exception"));
    }

    [Fact]
    public void Counters_CountToTheNewTotalOverOneSecondFlashOnADropAndJumpWhileHidden()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        Text gems = TestKit.Get<Text>("GemCountAutoLoader");
        Color basic = gems.color;

        // Counters animate over about one second: halfway through a count from 0 to 40, the shown
        // number lies between 10 and 30, and after 1.1 s in all it reads 40.
        PlayerManager.AddRemoveGems(40);
        Host.Run(0.5f);
        Assert.InRange(int.Parse(gems.text), 10, 30);
        Host.Run(0.6f);
        Assert.Equal("40", gems.text);

        // A drop tints the counter away from its basic colour while counting, and the colour
        // returns once the count reaches 20.
        PlayerManager.AddRemoveGems(-20);
        Host.Run(0.3f);
        Assert.NotEqual(basic, gems.color);
        Host.Run(0.8f);
        Assert.Equal("20", gems.text);
        Assert.Equal(basic, gems.color);

        // With the market open the top counter is hidden, so changes jump straight to their
        // totals: 20 plus 5 shows 25 with no time run.
        Assert.True(Host.Click("OpenMarketButton"));
        Host.Run(0.5f);
        Assert.False(Shown("GemCountAutoLoader"));
        PlayerManager.AddRemoveFireFlies(7);
        PlayerManager.AddRemoveGems(5);
        Assert.Equal("25", gems.text);
        Assert.Equal("7", TextOf("ButterflyCountAutoLoader"));

        // The shop's panel counts while the screen has stopped time, and a count cut off by hiding never stalls it.
        Text shopGems = TestKit.Get<Text>("BottomCurrencyPanel.GemCountAutoLoader");
        // Inside the shop, time is stopped, yet the shop counter still counts from 25 down to 5
        // within 1.1 s.
        PlayerManager.AddRemoveGems(-20);
        Host.Run(1.1f);
        Assert.Equal("5", shopGems.text);
        // This count from 5 to 15 is cut off 0.3 s in by leaving the shop; after reopening, adding
        // 5 must still count to 20 rather than stall.
        PlayerManager.AddRemoveGems(10);
        Host.Run(0.3f);
        Assert.True(Host.Click("MarketUI.backButton"));
        Host.Run(1f);
        Assert.True(Host.Click("OpenMarketButton"));
        Host.Run(0.5f);
        PlayerManager.AddRemoveGems(5);
        Host.Run(1.1f);
        Assert.Equal("20", shopGems.text);

        // A counter destroyed with its panel no longer counts.
        Assert.True(Host.Click("MarketUI.backButton"));
        Host.Run(1f);
        // Counts that reach their end log a "currently in final step" line, and after the counter
        // is destroyed the number of such lines must stay the same.
        int finals = TestKit.Logs.Count(l => l.StartsWith("currently in final step"));
        Object.Destroy(Host.Find("GemCountAutoLoader"));
        Host.Frame();
        PlayerManager.AddRemoveGems(5);
        Host.Run(1.1f);
        Assert.Equal(finals, TestKit.Logs.Count(l => l.StartsWith("currently in final step")));
    }

    [Fact]
    public void KickOffPauseResume_PanelsSwapAndResumeCallsBack()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        PlayerManager.AddRemoveFireFlies(350);
        KickOff();
        Assert.Equal(HeroState.INGAME, PlayerManager.heroState);
        // The run counter reads 0 after kick-off despite the 350 balance, and reads 3 once 3 more
        // are added during the run.
        Assert.Equal("0", TextOf("ButterflyDoubleAutoLoader"));
        Assert.False(Shown("FlierManager.startPanelFlier"));
        Assert.True(Shown("PauseButton") && Shown("FlierManager.inGameBottomPanelFlier"));
        Assert.False(Shown("GemCountAutoLoader"));

        PlayerManager.AddRemoveFireFlies(3);
        Host.Run(1.1f);
        Assert.Equal("3", TextOf("ButterflyDoubleAutoLoader"));

        // Pausing swaps the pause button for the resume controls and fader, sets FROZE and brings
        // the gem counter back.
        Assert.True(Host.Click("PauseButton"));
        Host.Run(0.5f);
        Assert.True(Shown("ResumeButton") && Shown("FlierManager.pauseIndicator") && Shown("FlierManager.pausedBGFader"));
        Assert.False(Shown("PauseButton"));
        Assert.Equal(MenuState.FROZE, UIHub.menuState);
        Assert.True(Shown("GemCountAutoLoader"));

        bool calledBack = false;
        // OnResumeByPlayer runs the given callback within half a second, hides the pause panel and
        // indicator, and sets the menu state back to BLANK.
        GameScene.flierManager.OnResumeByPlayer(() => calledBack = true);
        Host.Run(0.5f);
        Assert.True(calledBack);
        Assert.False(Shown("FlierManager.pausePanelFlier") || Shown("FlierManager.pauseIndicator"));
        Assert.True(Shown("PauseButton"));
        Assert.Equal(MenuState.BLANK, UIHub.menuState);
    }

    [Fact]
    public void Screens_StopTimeAndBringBackExactlyThePanelsTheyHid()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        Assert.True(Host.Click("OpenMarketButton"));
        Host.Run(0.5f);

        // Opening a screen stops time, sets MENU, hides the start panel and shows the screen's own
        // bottom currency panel.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(MenuState.MENU, UIHub.menuState);
        Assert.Equal(ScreenType.MARKET, UIHub.currentScreenType);
        Assert.False(Shown("FlierManager.startPanelFlier"));
        Assert.True(Shown("MarketUI.view") && Shown("BottomCurrencyPanel.GemCountAutoLoader"));

        // Going back restores time scale 1 and the MAIN screen, and brings back exactly the start
        // panel that was hidden.
        Assert.True(Host.Click("MarketUI.backButton"));
        Host.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(ScreenType.MAIN, UIHub.currentScreenType);
        Assert.True(Shown("FlierManager.startPanelFlier"));
        Assert.False(Shown("MarketUI.view") || Shown("BottomCurrencyPanel.GemCountAutoLoader"));

        // Paused under the menu: time stays stopped and only the pause panel comes back.
        KickOff();
        Host.Click("PauseButton");
        Host.Run(0.5f);
        // Options opened over the pause hide the pause panel. Going back keeps time stopped
        // because the game is still paused, and restores the pause panel but not the start panel,
        // which was already hidden.
        UIHub.LoadScreen(ScreenType.OPTIONS);
        Host.Run(0.5f);
        Assert.False(Shown("FlierManager.pausePanelFlier"));
        Assert.False(Shown("BottomCurrencyPanel.panel"));
        Assert.True(Host.Click("OptionsUI.backButton"));
        Host.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("FlierManager.pausePanelFlier"));
        Assert.False(Shown("FlierManager.startPanelFlier"));
    }

    [Fact]
    public void HeroShop_BuySelectAndNotEnoughBalanceGoesToTheMarket()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        PlayerManager.AddRemoveFireFlies(350);
        // Entering the portal opens the hero shop centred on Mad Man, who is already selected, so
        // neither buy nor select is offered.
        Host.Enter(Host.Find("HeroChangePortal"), GameScene.player);
        Host.Run(0.5f);
        Assert.Equal(ScreenType.HERO_SHOP, UIHub.currentScreenType);
        Assert.Equal("Mad Man", TextOf("HeroShopUI.characterName"));
        Assert.True(Shown("HeroShopUI.selectedIndicationMod"));
        Assert.False(Shown("HeroShopUI.buyButton") || Shown("HeroShopUI.selectbutton"));

        // A leftward swipe from x 500 to x 100 turns the carousel one step, to Boxer, who costs
        // 300 fireflies.
        Host.Swipe(new Vector2(500, 500), new Vector2(100, 500));
        Host.Run(0.5f);
        Assert.Equal("Boxer", TextOf("HeroShopUI.characterName"));
        Assert.Equal("Hits harder: blocks break in one punch.", TextOf("HeroShopUI.abilityDescription"));
        Assert.True(Shown("HeroShopUI.fireflyCost") && !Shown("HeroShopUI.gemCost"));
        Assert.Equal("300", TextOf("HeroShopUI.fireflyCost"));

        // Buying takes 300 of the 350 fireflies, leaving 50, and unlocks Boxer. Selecting him
        // swaps the visible model and profile picture and returns to MAIN.
        Assert.True(Host.Click("HeroShopUI.buyButton"));
        Assert.Equal(50, PlayerManager.GetFireflyBalance());
        Assert.True(PDATA.IsUnlocked(MadHeroID.BOXER));
        Assert.True(Host.Click("HeroShopUI.selectbutton"));
        Host.Run(0.5f);
        Assert.Equal(MadHeroID.BOXER, PDATA.currentlySelectedHero);
        Assert.True(Shown("PlayerManager.heroModels.BOXER"));
        Assert.False(Shown("PlayerManager.heroModels.MADMAN"));
        Assert.Equal("BOXER.profilePicture", TestKit.Get<Image>("HeroImageAutoLoader").sprite.name);
        Assert.False(Shown("HeroShopUI.faderBG"));
        Assert.Equal(ScreenType.MAIN, UIHub.currentScreenType);

        Assert.True(Host.Click("OpenHeroShopButton"));
        Host.Run(0.5f);
        // Two right-button steps go from Boxer to Mad Man and then to Witch, who is priced in
        // gems.
        Host.Click("HeroShopUI.rightbutton");
        Host.Run(0.5f);
        Assert.Equal("Mad Man", TextOf("HeroShopUI.characterName"));
        Host.Click("HeroShopUI.rightbutton");
        Host.Run(0.5f);
        Assert.Equal("Witch", TextOf("HeroShopUI.characterName"));
        Assert.True(Shown("HeroShopUI.gemCost"));
        // With no gems, buying asks to open the market. Accepting opens it on top of the hero
        // shop, so the stack holds two screens and Witch stays locked.
        Assert.True(Host.Click("HeroShopUI.buyButton"));
        Assert.Equal("Not enough gems! Buy more from the shop?", TextOf("SimpleMessageManager.bodyText"));
        Assert.True(Host.Click("SimpleMessageManager.mainButton"));
        Host.Run(0.5f);
        Assert.Equal(ScreenType.MARKET, UIHub.currentScreenType);
        Assert.Equal(2, UIHub.instance.screenStack.Count);
        Assert.False(PDATA.IsUnlocked(MadHeroID.WITCH));
    }

    [Fact]
    public void Goals_ReportsAdvanceTheRowsAndTheClaimPaysAndLoadsTheNextSet()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        Host.Click("OpenMarketButton");
        Host.Run(0.5f);
        // Before a run, the market shows the first set's details: title, reward and the
        // GOALS_PER_SET descriptions in slot order, with the claim area hidden.
        Assert.True(Shown("GoalsUI.goalDetailsFlierController"));
        Assert.Equal("First Steps", TextOf("GoalsUI.title"));
        Assert.Equal("50", TextOf("GoalsUI.rewardAmountText"));
        Assert.Equal(new[] { "Collect 10 Coins", "Break 5 Blocks", "Kill 3 Enemies" },
            Enumerable.Range(0, GoalManager.GOALS_PER_SET).Select(i => TextOf("GoalsUI.detailItems." + i + ".description")));
        Assert.False(Shown("GoalsUI.rewardClaimRoot"));
        Host.Click("MarketUI.backButton");

        KickOff();
        // During a run the progress flier shows instead, and nine collects bring the first row to
        // 9/10 without a toast.
        Assert.True(Shown("GoalsUI.goalProgressFlierController"));
        for (int i = 0; i < 9; i++) GoalReporter.ReportFireflyCollect(false);
        Assert.Equal("9/10", TextOf("GoalsUI.progressionItems.0.progressText"));
        Assert.False(Shown("NotifierController.toast"));
        // The tenth collect is a magnet collect, which still feeds the plain collect goal. It
        // completes the goal, shows 10/10 and a toast naming it, and the toast hides after just
        // over 2 s.
        GoalReporter.ReportFireflyCollect(true);
        Assert.Equal("10/10", TextOf("GoalsUI.progressionItems.0.progressText"));
        Assert.True(Shown("NotifierController.toast"));
        Assert.Equal("Challenge Completed!", TextOf("NotifierController.titleText"));
        Assert.Equal("Collect 10 Coins", TextOf("NotifierController.bodyText"));
        Host.Run(2.1f);
        Assert.False(Shown("NotifierController.toast"));

        // Five block breaks and three guard kills complete the other two goals of the set.
        for (int i = 0; i < 5; i++) GoalReporter.ReportBlockBreak(BlockType.CLAY);
        for (int i = 0; i < 3; i++) GoalReporter.ReportEnemyDeath(EnemyType.GUARD, Dir.LEFT);

        // After a retry the claim button shows, and completed rows use the completed text colour.
        // Claiming pays 50 fireflies and loads the next set without logging an early claim.
        Retry();
        Host.Click("OpenMarketButton");
        Host.Run(0.5f);
        Assert.True(Shown("GoalsUI.rewardClaimButton"));
        Assert.Equal(CompletedTextColor(), TestKit.Get<Text>("GoalsUI.detailItems.2.description").color);
        Assert.True(Host.Click("GoalsUI.rewardClaimButton"));
        Host.Run(1.5f);
        Assert.Equal(50, PlayerManager.GetFireflyBalance());
        Assert.Equal("Warming Up", TextOf("GoalsUI.title"));
        Assert.DoesNotContain("Goal reward claim attempt when reward is not ready!", TestKit.Logs);
        Assert.False(Shown("GoalsUI.rewardClaimRoot"));
    }

    static Color CompletedTextColor() => TestKit.Get<GoalItemPrefabUI>("GoalsUI.detailItems.2").completedTextColor;

    [Fact]
    public void Goals_AfterThirteenSetsTheDetailsSayCompleted()
    {
        TestKit.Start("game");
        // A stored set index of GOAL_SET_MAX_COUNT marks every set done: the title reads
        // COMPLETED, the list hides and no progress flier appears in the run.
        PlayerPrefs.SetInt("PDATA_GOALSET_INDEX", GoalManager.GOAL_SET_MAX_COUNT);
        Retry();
        Host.Click("OpenMarketButton");
        Host.Run(0.5f);
        Assert.Equal("COMPLETED", TextOf("GoalsUI.title"));
        Assert.False(Shown("GoalsUI.detailsList"));
        KickOff();
        Assert.False(Shown("GoalsUI.goalProgressFlierController"));
    }

    [Fact]
    public void Retry_ResetsTheRunAndEveryListenerThenTheLevelReportsItsLoad()
    {
        TestKit.Start("game");
        // A stored stone-breaker level of 2 makes the retried level place one power drop.
        PlayerPrefs.SetInt("PDATA_POWERUP_LEVEL_STONEBREAKER", 2);
        Host.Run(0.5f);
        KickOff();
        GoalReporter.ReportFireflyCollect(false);
        PlayerManager.AddRemoveFireFlies(5);
        Host.Click("PauseButton");
        Host.Run(0.5f);
        // Logs are cleared so the checks below see only what the retry produced.
        TestKit.Logs.Clear();

        Assert.True(Host.Click("RetryButton"));
        Host.Run(0.5f);
        // The retry logs an analytics line with its attempt number and level, and the new level's
        // load reaches the rating manager.
        Assert.Contains(TestKit.Logs, l => l.StartsWith("Analytics: retry / attempt ") && l.EndsWith(" / level 1"));
        Assert.Contains(" new level loaded. rating manager attemting to request rating", TestKit.Logs);
        Assert.Equal(HeroState.INITIAL, PlayerManager.heroState);
        // Everything the run changed is reset: hero state INITIAL, run fireflies 0, the start and
        // persistent panels back, the pause controls gone and the portal shown.
        Assert.Equal(0, PlayerManager.instance.GetFireflyCollectedOnThisRun());
        Assert.True(Shown("FlierManager.startPanelFlier") && Shown("FlierManager.persistentDataTopPanelFlier"));
        Assert.False(Shown("FlierManager.pausePanelFlier") || Shown("PauseButton") || Shown("FlierManager.pauseIndicator"));
        Assert.True(Shown("HeroChangePortal"));
        Assert.Single(Host.Find("StoneBreakerController").GetComponentsInChildren<PowerDrop>());
        KickOff();
        Assert.Equal(HeroState.INGAME, PlayerManager.heroState);
        // The single collect reported before the retry does not carry over, so the row reads 0/10,
        // and time runs at scale 1 again after the pause.
        Assert.Equal("0/10", TextOf("GoalsUI.progressionItems.0.progressText"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Rating_PromptFliesInWhenTheGapIsPassedAndAnySubmitEndsRequests()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        Assert.False(Shown("RatingManager.ratingflier"));
        PlayerPrefs.SetInt("TOTAL_INGAME_MINUTES", 2);
        // Two stored minutes pass the first gap, so the retry's level load flies the prompt in,
        // offering only the later button until a star is chosen.
        Retry();
        Assert.True(Shown("RatingManager.ratingflier") && Shown("RatingManager.laterButton"));
        Assert.False(Shown("RatingManager.submitButton"));

        Assert.True(Host.Click("RatingManager.StarButtons.2"));
        // Tapping star 2 lights stars 0 to 2 and swaps the later button for submit.
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(0, 5).Select(i => Shown("RatingManager.StarImgs." + i)));
        Assert.True(Shown("RatingManager.submitButton"));
        Assert.False(Shown("RatingManager.laterButton"));
        Host.Click("RatingManager.StarButtons.4");
        // Submitting, after changing to star 4, logs the opened store page and hides the prompt.
        Assert.True(Host.Click("RatingManager.submitButton"));
        Host.Run(0.5f);
        Assert.Contains(TestKit.Logs, l => l.Contains("market://details?id="));
        Assert.False(Shown("RatingManager.ratingflier"));

        // After a submit, even 50 minutes bring no automatic prompt, and the grant is logged
        // instead; Space still opens the prompt and a background tap closes it.
        PlayerPrefs.SetInt("TOTAL_INGAME_MINUTES", 50);
        Retry();
        Assert.False(Shown("RatingManager.ratingflier"));
        Assert.Contains(" request already granted. no need for new request", TestKit.Logs);
        Host.PressKey(KeyCode.Space);
        Host.Run(0.5f);
        Assert.True(Shown("RatingManager.ratingflier"));
        Host.Click("RatingManager.BGButton");
        Host.Run(0.5f);
        Assert.False(Shown("RatingManager.ratingflier"));
    }

    [Theory]
    [InlineData(1, 0, false)]   // first request: gap 1, so minute 2 is the first past it
    [InlineData(2, 0, true)]
    [InlineData(5, 2, false)]   // later requests: gap 3 from the last one
    [InlineData(6, 2, true)]
    public void Rating_GapIsStrictlyPassedInitialFirstRegularAfter(int minutes, int lastRequest, bool shows)
    {
        TestKit.Start("game");
        // With the first-time flag cleared, the stored lastRequest minute is the base: 5 is 3 past
        // 2 and stays hidden, while 6 is 4 past it and shows, so the gap must be exceeded.
        if (lastRequest > 0)
        {
            PlayerPrefs.SetInt("REQUEST_OPEN_FIRST_TIME_FOR_SESSION", 0);
            PlayerPrefs.SetInt("TIME_STORED_FOR_NEXT_REQUEST", lastRequest);
        }
        PlayerPrefs.SetInt("TOTAL_INGAME_MINUTES", minutes);
        Retry();
        Assert.Equal(shows, Shown("RatingManager.ratingflier"));
    }

    [Fact]
    public void Sky_LanesStayFullCloudsReturnToThePoolAndColoursFollowTheCycle()
    {
        TestKit.Start("game");
        var seen = new HashSet<CloudBehaviour>();
        int starts = 0, full = 0;
        var before = new HashSet<CloudBehaviour>();
        // Each of the 750 frames checks the pool: 1 to 4 clouds alive, none past x 0.5 still in
        // its first phase, and any cloud gone since the last frame having left beyond x 14.99.
        for (int f = 0; f < 30 * 25; f++)
        {
            Host.Frame();
            var now = new HashSet<CloudBehaviour>(Object.FindObjectsOfType<CloudBehaviour>());
            Assert.InRange(now.Count, 1, 4);
            // The gusty first half ends at its slice point, halfway across; the drift takes the cloud to the far end.
            Assert.All(now.Where(c => c.transform.position.x > 0.5f), c => Assert.False(Phases(c)[0].WillRun));
            Assert.All(before.Where(c => !now.Contains(c)), c => Assert.True(c.transform.position.x > 14.99f));
            // full counts frames with all four lanes busy and must exceed 600. starts counts newly
            // seen clouds, and exceeding the distinct objects shows reuse.
            full += now.Count == 4 ? 1 : 0;
            starts += now.Count(c => !before.Contains(c));
            seen.UnionWith(now);
            before = now;
        }
        Assert.True(full > 30 * 20, "the lanes are kept full");
        Assert.True(starts > seen.Count, "a finished cloud is reused from the pool");
        Assert.Contains(seen, c => c.name == "SkyCloudManager.allCloudPrefabs.0(Clone)");
        Assert.Contains(seen, c => c.name == "SkyCloudManager.allCloudPrefabs.1(Clone)");

        // 25 s in, the cycle has turned to night: the colours ease from day toward the night colour.
        Assert.Equal(DayNightCycle.DayNightMode.Night, DayNightCycle.instance.mode);
        // At night each live cloud's red channel lies between 0.39 and 1 as it eases down, and at
        // least one is already below 0.42.
        Assert.All(before, c => Assert.InRange(c.allClouds[0].spRnd.color.r, 0.39f, 1f));
        Assert.Contains(before, c => c.allClouds[0].spRnd.color.r < 0.42f);

        // A cloud the pool makes at night takes the night colours too.
        GameObject cloudPrefab = Host.Find("SkyCloudManager.allCloudPrefabs.0");
        CloudBehaviour late;
        // The pool is drawn from until it returns an instance never seen, so this cloud is newly
        // made at night rather than reused.
        do late = FishSpace.Pool.Instantiate(cloudPrefab).GetComponent<CloudBehaviour>(); while (seen.Contains(late));
        late.StartCloud(new Vector3(-15, 8, 20));
        Host.Run(1f);
        Assert.InRange(late.allClouds[0].spRnd.color.r, 0.39f, 0.42f);
    }

    static CloudAnimDescriptor[] Phases(CloudBehaviour cloud) =>
        (CloudAnimDescriptor[])typeof(CloudBehaviour).GetField("allAnimations", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(cloud);

    [Fact]
    public void PowerUps_RendererShowsTheAskedModelAndTheStoneBreakerIsPlacedOnceAboveLevel1()
    {
        TestKit.Start("game");
        var icon = TestKit.Get<PowerUp3dIconRenderer>("PowerUp3dIconRenderer");
        var animator = icon.GetComponent<Animator>();
        // The renderer keeps one child model and replaces it on each call; hoverAndRaotate is true
        // for the magnet and false for the shield.
        icon.showpowerupgfx(PowerUpType.MAGNET);
        Assert.Equal(new[] { "PowerProfile.model3d.MAGNET(Clone)" }, icon.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(true, animator.parameters["hoverAndRaotate"]);
        icon.showpowerupgfx(PowerUpType.SHIELD);
        Assert.Equal(new[] { "PowerProfile.model3d.SHIELD(Clone)" }, icon.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(false, animator.parameters["hoverAndRaotate"]);

        // At level 1 there is no drop; with level 2 stored, two retries still leave exactly one
        // drop, so reloads do not stack them.
        Assert.Empty(Host.Find("StoneBreakerController").GetComponentsInChildren<PowerDrop>());
        PlayerPrefs.SetInt("PDATA_POWERUP_LEVEL_STONEBREAKER", 2);
        Retry();
        Retry();
        PowerDrop drop = Assert.Single(Host.Find("StoneBreakerController").GetComponentsInChildren<PowerDrop>());
        Assert.Equal(PowerUpType.STONEBREAKER, drop.profile.type);
        Assert.Single(drop.GetComponentsInChildren<Transform>(), t => t.name == "PowerProfile.model3d.STONEBREAKER(Clone)");
    }

    [Fact]
    public void HeroManager_GetProfileAndSelectionRaiseHeroChangedOnlyOnAChange()
    {
        TestKit.Start("game");
        MadHeroManager heroes = PlayerManager.instance.madHeroManager;
        var changes = new List<MadHeroID>();
        // Setting MADMAN, which is already selected, raises nothing, and setting ROBOT twice
        // raises the event once.
        heroes.heroChanged += p => changes.Add(p.heroID);

        Assert.Equal("Ninja", heroes.GetProfile(MadHeroID.NINJA).title);
        heroes.currentlySelectedHeroID = MadHeroID.MADMAN;
        heroes.currentlySelectedHeroID = MadHeroID.ROBOT;
        heroes.currentlySelectedHeroID = MadHeroID.ROBOT;
        Assert.Equal(new[] { MadHeroID.ROBOT }, changes);

        // SelectNow on the locked Ninja leaves ROBOT selected, while Mad Man becomes selected; the
        // change list still holds one entry.
        heroes.GetProfile(MadHeroID.NINJA).SelectNow();
        Assert.Equal(MadHeroID.ROBOT, heroes.currentlySelectedHeroID);
        heroes.GetProfile(MadHeroID.MADMAN).SelectNow();
        Assert.Equal(MadHeroID.MADMAN, heroes.currentlySelectedHeroID);
        Assert.Single(changes);
    }

    [Theory]
    [InlineData(MadHeroID.BOXER, 300, 0, true, 0, 0)]       // fireflies, exact balance is enough
    [InlineData(MadHeroID.BOXER, 299, 100, false, 299, 100)] // gems do not count for a firefly hero
    [InlineData(MadHeroID.ROBOT, 500, 40, true, 500, 0)]
    [InlineData(MadHeroID.ROBOT, 0, 39, false, 0, 39)]
    public void HeroProfile_CostIsPaidInItsOwnCurrencyWhenAffordable(MadHeroID hero, int fireflies, int gems, bool unlocks, int firefliesAfter, int gemsAfter)
    {
        TestKit.Start("game");
        // canUnlock needs enough of the hero's own currency, and UnlockNow pays only that
        // currency. Afterwards canUnlock is false whether the hero was bought or is still
        // unaffordable, and Mad Man counts as unlocked throughout.
        PlayerManager.AddRemoveFireFlies(fireflies);
        PlayerManager.AddRemoveGems(gems);
        MadHeroProfile profile = PlayerManager.instance.madHeroManager.GetProfile(hero);
        Assert.False(profile.isUnlocked);
        Assert.Equal(unlocks, profile.canUnlock);
        profile.UnlockNow();
        Assert.Equal(unlocks, profile.isUnlocked);
        Assert.Equal(firefliesAfter, PlayerManager.GetFireflyBalance());
        Assert.Equal(gemsAfter, PlayerManager.GetGemBalance());
        Assert.False(profile.canUnlock);
        Assert.True(PlayerManager.instance.madHeroManager.GetProfile(MadHeroID.MADMAN).isUnlocked);
    }

    [Theory]
    [InlineData(GoalID.FIREFLY_COLLECT, 10, "Collect 10 Coins")]
    [InlineData(GoalID.TRICK_2ENEMY_1BOMB, 4, "Kill 2 enemies with a bomb 4 times")]
    [InlineData(GoalID.LEVEL_REACH, 7, "Reach Level 7")]
    [InlineData(GoalID.KILL_USING_HAYCART, 3, "Kill 3 Enemies using Medicine Trolley")]
    [InlineData(GoalID.UPGRADE_MAGNET, 2, "Upgrade your magnet 2 times")]
    public void GoalTrack_DescriptionAndProgressUntilCompleteThenTheTarget(GoalID id, int target, string description)
    {
        PlayerPrefs.DeleteAll();
        var track = new GoalTrack(new GoalProfile { id = id, targetScore = target }, 1);
        Assert.Equal(description, track.description);
        // One short of the target is not complete, and further progress past completion still
        // returns true.
        Assert.False(track.AddProgress_ReturnTrueIfComplete(target - 1));
        Assert.Equal(target - 1, track.progress);
        Assert.True(track.AddProgress_ReturnTrueIfComplete(1));
        Assert.True(track.AddProgress_ReturnTrueIfComplete(1));
        // A new track with the same profile and 1 reads complete with progress held at the target,
        // while one built with 0 is not complete.
        Assert.True(new GoalTrack(track.profile, 1).isComplete);
        Assert.Equal(target, new GoalTrack(track.profile, 1).progress);
        Assert.False(new GoalTrack(track.profile, 0).isComplete);
    }

    public static IEnumerable<object[]> Reports() => new[]
    {
        new object[] { "collect", GoalID.FIREFLY_COLLECT, false },
        new object[] { "collect magnet", GoalID.FIREFLY_COLLECT_MAGNET, false },
        new object[] { "collect magnet", GoalID.FIREFLY_COLLECT, false },
        new object[] { "break SAND", GoalID.BREAK_ANY, false },
        new object[] { "break SPIKE", GoalID.BREAK_SPIKE, false },
        new object[] { "break SPITTER", GoalID.BREAK_SPITTER, false },
        new object[] { "break STONE", null, false },
        new object[] { "kill DOG LEFT", GoalID.KILL_DOG, false },
        new object[] { "kill DOG LEFT", GoalID.KILL_ANY, false },
        new object[] { "kill PORCUPINE DOWN", GoalID.TRICK_PORCUPINE_FROM_ABOVE, false },
        new object[] { "kill PORCUPINE UP", GoalID.KILL_PORCUPINE, false },
        new object[] { "combo 2", GoalID.COMBO_2X, false },
        new object[] { "combo 3", GoalID.COMBO_3X, false },
        new object[] { "combo 4", null, false },
        new object[] { "collect", null, true },
        new object[] { "now USE_REVIVE", GoalID.USE_REVIVE, true },
    };

    /// <summary>One report advances exactly the goal of the id it maps to (target 1, so it completes).</summary>
    [Theory]
    [MemberData(nameof(Reports))]
    public void GoalReporter_MapsEachReportToItsGoals(string report, GoalID? advanced, bool tutorial)
    {
        TestKit.Start("game");
        var goals = TestKit.Get<GoalManager>("GoalsUI");
        // The checked goal sits in the middle slot; neighbours that a report may also feed stay out of the set.
        GoalID other = report.StartsWith("kill") ? GoalID.COMBO_2X : GoalID.KILL_ANY;
        // Set 0's goals are replaced before the retry so the reloaded level builds its rows from
        // them. A report mapping to no goal uses LEVEL_REACH, which these reports never feed.
        goals.setProfiles[0].goals = new List<GoalProfile> {
            new GoalProfile { id = other, targetScore = 9 },
            new GoalProfile { id = advanced ?? GoalID.LEVEL_REACH, targetScore = 1 },
            new GoalProfile { id = GoalID.USE_CASINO, targetScore = 9 } };
        Retry();
        KickOff();
        // The tutorial flag is cleared in finally so a failing report cannot leave it on. The rows
        // show a plain collect ignored during the tutorial, while ReportGoalNow still counts.
        TutorialScript.isTutorialRunning = tutorial;
        try
        {
            string[] w = report.Split(' ');
            switch (w[0])
            {
                case "collect": GoalReporter.ReportFireflyCollect(w.Length > 1); break;
                case "break": GoalReporter.ReportBlockBreak(System.Enum.Parse<BlockType>(w[1])); break;
                case "kill": GoalReporter.ReportEnemyDeath(System.Enum.Parse<EnemyType>(w[1]), System.Enum.Parse<Dir>(w[2])); break;
                case "combo": GoalReporter.ReportCombo(int.Parse(w[1])); break;
                case "now": GoalReporter.ReportGoalNow(System.Enum.Parse<GoalID>(w[1])); break;
            }
        }
        finally { TutorialScript.isTutorialRunning = false; }
        // Slot 1 must be complete and read 1/1 exactly when the report maps to a goal, and the
        // slot 0 neighbour stays at 0/9.
        Assert.Equal(advanced != null, PDATA.Goal_IsComplete(1));
        Assert.Equal(advanced != null ? "1/1" : "0/1", TextOf("GoalsUI.progressionItems.1.progressText"));
        Assert.Equal("0/9", TextOf("GoalsUI.progressionItems.0.progressText"));
    }

    [Theory]
    [InlineData(false, false, false, true)]   // INITIAL, no screen: shown
    [InlineData(false, false, true, false)]   // INITIAL, a screen open: hidden
    [InlineData(true, false, false, false)]   // INGAME: hidden
    [InlineData(true, true, false, true)]     // INGAME and paused: shown
    [InlineData(true, true, true, false)]     // INGAME, paused, a screen open: hidden
    public void PersistentFlier_ShowsByHeroStateAndMenuState(bool kickedOff, bool paused, bool screen, bool shown)
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        // Each row builds one state: kicked off or not, paused by button, then a screen on top.
        // The top panel shows only before a run or while paused, and never under a screen.
        if (kickedOff) KickOff();
        if (paused) Host.Click("PauseButton");
        if (screen) UIHub.LoadScreen(ScreenType.OPTIONS);
        Host.Run(0.5f);
        Assert.Equal(shown, Shown("FlierManager.persistentDataTopPanelFlier"));
    }

    [Fact]
    public void UIHub_MenuStateAndScreenStackReloadTheScreenBelow()
    {
        TestKit.Start("game");
        Host.Run(0.5f);
        Assert.Equal(MenuState.BLANK, UIHub.menuState);
        Assert.Equal(ScreenType.MAIN, UIHub.currentScreenType);
        UIHub.LoadScreen(ScreenType.OPTIONS);
        UIHub.LoadScreen(ScreenType.FORTUNE);
        Host.Run(0.5f);
        Assert.Equal(ScreenType.FORTUNE, UIHub.currentScreenType);
        Assert.Equal(MenuState.MENU, UIHub.menuState);
        // Options is under the fortune wheel, so its back button changes nothing and both screens
        // stay stacked.
        Host.Click("OptionsUI.backButton");
        Assert.Equal(2, UIHub.instance.screenStack.Count);

        // Backing out of the wheel reloads options below it with time still stopped; backing out
        // of options returns to BLANK and time scale 1.
        Assert.True(Host.Click("FortuneWheelUI.backButton"));
        Assert.Equal(ScreenType.OPTIONS, UIHub.currentScreenType);
        Assert.True(Shown("OptionsUI.view"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Host.Click("OptionsUI.backButton"));
        Assert.Equal(MenuState.BLANK, UIHub.menuState);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(MadHeroID.MADMAN, 0, MadHeroID.MADMAN)]
    [InlineData(MadHeroID.WITCH, 0, MadHeroID.WITCH)]
    [InlineData(MadHeroID.MADMAN, 1, MadHeroID.WITCH)]   // right
    [InlineData(MadHeroID.MADMAN, -1, MadHeroID.BOXER)]  // left
    [InlineData(MadHeroID.ROBOT, -2, MadHeroID.MADMAN)]  // wraps round
    public void Carousel_SelectedHeroInTheCentreSlotAndSwipesTurnIt(MadHeroID selected, int turns, MadHeroID centred)
    {
        TestKit.Start("game");
        // The selection is stored and the scene reloaded so the carousel is built around it.
        PDATA.currentlySelectedHero = selected;
        Scenes.Load("game");
        Host.Frame();
        UIHub.LoadScreen(ScreenType.HERO_SHOP);
        Host.Run(0.5f);
        for (int i = 0; i < System.Math.Abs(turns); i++)
        {
            // A swipe to x 900 turns one step right and a swipe to x 100 one step left; two left
            // turns from Robot wrap round to Mad Man.
            Host.Swipe(new Vector2(500, 500), new Vector2(turns > 0 ? 900 : 100, 500));
            Host.Run(0.5f);
        }
        var rotater = TestKit.Get<characterRotater>("characterRotater");
        var slots = rotater.heroItemList.ToDictionary(h => h.heroID, h => h.transform);
        Assert.Equal(PlayerManager.instance.madHeroManager.GetProfile(centred).title, TextOf("HeroShopUI.characterName"));
        // The centred hero sits at the origin at full scale.
        Assert.Equal(Vector3.zero, slots[centred].localPosition);
        Assert.Equal(Vector3.one, slots[centred].localScale);
        // The others: one on each side of the centre at the secondary slots, one on each side at the tertiary ones.
        var others = slots.Values.Where(t => t != slots[centred]).Select(t => (t.localPosition.x, t.localPosition.z, t.localScale.x)).OrderBy(s => s.Item1).ToList();
        // Farther slots sit deeper and smaller: the outer pair at z 2 and scale 0.5, the inner
        // pair at z 1 and scale 0.7.
        Assert.Equal(new[] { (-3.5f, 2f, 0.5f), (-2f, 1f, 0.7f), (2f, 1f, 0.7f), (3.5f, 2f, 0.5f) }, others);
    }
}
