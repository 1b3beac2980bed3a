/*
 * Builds the scene's core in code: a ReferenceHub holding the hero, power-up and level assets; the
 * player with its managers and one HeroIdentifier per hero; the camera rig; the level and ambient
 * managers; and every canvas screen. BuildCore drives it and calls the Core helpers in a fixed
 * order, because later steps read what earlier ones assign. The helpers share the static canvas
 * and fill the static player, flierManager and marketView fields. BuildPurchases places the gem
 * shop under marketView, so it relies on BuildCore having run first. Component fields are set
 * either directly or through SceneKit.Set by field name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinex.Cloud;
using TelnoDex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The core of the game scene: player, camera, level, screens, fliers, counters, goals, hero shop,
/// daily reward, rating, sky and power-ups, with the inspector-wired buttons (open hero shop, open
/// market, pause, resume, retry).
/// </summary>
internal static partial class GameScene
{
    /// <summary>
    /// Assigned in BuildCore. It is tagged Player and also stored on ReferenceHub.playerObject, so
    /// both references point to the same object.
    /// </summary>
    internal static GameObject player;
    /// <summary>
    /// Assigned in CoreFliers. The pause, resume and retry button lambdas read this field when they
    /// are clicked, not when they are built.
    /// </summary>
    internal static FlierManager flierManager;
    /// <summary>The market screen's view, where the gem shop lives.</summary>
    internal static GameObject marketView;

    /// <summary>
    /// coreRed is the alt colour that CoreCounter gives every counter. coreGreen is the
    /// completed-text colour for both kinds of goal row.
    /// </summary>
    static readonly Color coreRed = new Color(1, 0.2f, 0.2f), coreGreen = new Color(0.2f, 0.8f, 0.2f);

    static partial void BuildCore()
    {
        // First made, so its Awake runs before the scripts that read ReferenceHub.instance in theirs.
        var hub = SceneKit.Add<ReferenceHub>("ReferenceHub");
        // The hero manager is created at run time as a ScriptableObject instance, and its profile
        // list is filled from the HeroProfiles assets.
        hub.heroAssets = ScriptableObject.CreateInstance<MadHeroManager>();
        hub.heroAssets.profiles = SceneKit.Assets<MadHeroProfile>("HeroProfiles").ToList();
        // Each profile's sprites are looked up by its heroID plus a suffix. A hero whose id is
        // Ninja would read Ninja.profilePicture and Ninja.deathCamPicture.
        foreach (MadHeroProfile p in hub.heroAssets.profiles)
        {
            p.profilePicture = SceneKit.Sprite(p.heroID + ".profilePicture");
            p.deathCamPicture = SceneKit.Sprite(p.heroID + ".deathCamPicture");
        }
        hub.powerUpAssets = SceneKit.Asset<PowerUpProfiles>("PowerUpProfiles");
        // Each power-up's model prefab is named after its type, so a type Magnet would use
        // PowerProfile.model3d.Magnet.
        foreach (PowerProfile p in hub.powerUpAssets.powerUpList) p.model3d = SceneKit.Prefab("PowerProfile.model3d." + p.type);
        hub.levelAssets = ScriptableObject.CreateInstance<LevelAssets>();
        // The default block-break burst gets its ParticleSystem on its own object and keeps a
        // reference to it in particles.
        hub.levelAssets.blockBreakDefaultParticle = SceneKit.Add<ParticleBurst>("LevelAssets.blockBreakDefaultParticle");
        hub.levelAssets.blockBreakDefaultParticle.particles = hub.levelAssets.blockBreakDefaultParticle.gameObject.AddComponent<ParticleSystem>();

        player = SceneKit.Make("ReferenceHub.playerObject");
        player.tag = "Player";
        player.AddComponent<Collider>();
        PlayerManager playerManager = player.AddComponent<PlayerManager>();
        player.AddComponent<InputManager>();
        player.AddComponent<PlayerFeatureManager>();
        // The player's hero models are made by CoreHeroes as children of the player, one per
        // MadHeroID value. The hero shop carousel gets its own separate set.
        SceneKit.Set(playerManager, "heroModels", CoreHeroes("PlayerManager.heroModels.", player));
        hub.playerObject = player;

        // The camera object is a child of the follower. Placing the follower at (0, 3, -10)
        // therefore places the camera there too. The hub receives the follower by field name only
        // after the camera exists.
        var follower = SceneKit.Add<DampedFollower>("ReferenceHub.cameraFollowerScript");
        follower.transform.position = new Vector3(0, 3, -10);
        hub.mainCameraObject = SceneKit.Make("ReferenceHub.mainCameraObject", follower.gameObject);
        hub.mainCameraObject.AddComponent<Camera>();
        hub.mainCameraObject.AddComponent<Animator>();
        SceneKit.Set(hub, "cameraFollowerScript", follower);
        hub.resetManager = SceneKit.Add<ResetManager>("ReferenceHub.resetManager");

        SceneKit.Add<LevelManager>("LevelManager");
        SceneKit.Add<TutorialScript>("TutorialScript");
        SceneKit.Set(SceneKit.Add<DayNightCycle>("DayNightCycle"), "secondsPerMode", 20f);
        SceneKit.Add<PushManager>("PushManager");
        var sound = SceneKit.Add<SoundKeeper>("SoundKeeper");
        SceneKit.Set(sound, "source", sound.gameObject.AddComponent<AudioSource>());
        // hitClips holds one empty AudioClip per name in HitAudioType, each named after its enum
        // entry, in the order Enum.GetNames returns them.
        SceneKit.Set(sound, "hitClips", Enum.GetNames(typeof(HitAudioType)).Select(n => new AudioClip { name = n }).ToArray());

        SceneKit.Add<HeroChangePortal>("HeroChangePortal").gameObject.AddComponent<Collider>();
        // The drop prefab gets PowerDrop before it is handed to StoneBreakerController, so
        // pdropPrefab already carries that component.
        GameObject drop = SceneKit.Prefab("StoneBreakerController.pdropPrefab");
        drop.AddComponent<PowerDrop>();
        SceneKit.Add<StoneBreakerController>("StoneBreakerController").pdropPrefab = drop;
        var icon = SceneKit.Add<PowerUp3dIconRenderer>("PowerUp3dIconRenderer");
        icon.gameObject.AddComponent<Animator>();
        // The icon renderer shares the same PowerUpProfiles object the hub loaded above, not a
        // second copy of the asset.
        icon.profiles = hub.powerUpAssets;
        // The sky is built before any UI. CoreSky uses only world objects, not the canvas.
        CoreSky();

        // CoreFliers must run before the UIHub is created, because gameHUD is set from the
        // flierManager it assigns. If it ran later, gameHUD would be set to null.
        CoreFliers();
        // The panel flies on a child, since a hidden panel is inactive and its controller runs transitions.
        GameObject bottom = SceneKit.Make("BottomCurrencyPanel", canvas);
        // A negative distance of -600 makes this panel hide the other way from the default of 600,
        // so it flies off downward instead of upward.
        var bottomPanel = CoreFlier<FlyInOutScript>("BottomCurrencyPanel.panel", bottom, -600);
        CoreController(bottom, bottomPanel);
        bottom.AddComponent<BottomCurrencyPanel>();
        // The gem counter is a child of the flying panel, so it moves in and out with that panel.
        CoreCounter<GemCountAutoLoader>("BottomCurrencyPanel.GemCountAutoLoader", bottomPanel.gameObject);

        var ui = SceneKit.Add<UIHub>("UIHub", canvas);
        SceneKit.Set(ui, "gameHUD", flierManager);
        SceneKit.Set(ui, "heroShopUI", CoreHeroShop());
        // The out parameter fills marketView with the market screen's view, which is where
        // BuildPurchases later places the gem shop.
        SceneKit.Set(ui, "marketUI", CoreScreen<MarketUI>(out marketView));
        // Only the game-over view is kept, because it hosts the death-cam image below. The fortune
        // wheel and options views are discarded.
        SceneKit.Set(ui, "gameOverUI", CoreScreen<GameOverUI>(out GameObject gameOverView));
        SceneKit.Set(ui, "fortuneWheelUI", CoreScreen<FortuneWheelUI>(out _));
        SceneKit.Set(ui, "optionsUI", CoreScreen<OptionsUI>(out _));
        // This HeroImageAutoLoader is flagged isOnDeath and draws into its own Image inside the
        // game-over view. The one in CoreFliers is not flagged.
        var deathImage = SceneKit.Add<HeroImageAutoLoader>("HeroImageAutoLoader.isOnDeath", gameOverView);
        deathImage.isOnDeath = true;
        deathImage.targetImage = deathImage.gameObject.AddComponent<Image>();

        // Goals, daily reward and rating are each parented directly to the canvas. Because each is
        // added later, it comes after the screens above among the canvas children.
        CoreGoals();
        CoreDailyReward();
        CoreRating();
        var notifier = SceneKit.Add<NotifierController>("NotifierController", canvas);
        // The toast starts inactive, and its title and body texts are its children, so they show
        // and hide together with it.
        GameObject toast = SceneKit.Make("NotifierController.toast", notifier.gameObject, false);
        SceneKit.Set(notifier, "toast", toast);
        SceneKit.Set(notifier, "titleText", SceneKit.Text("NotifierController.titleText", toast));
        SceneKit.Set(notifier, "bodyText", SceneKit.Text("NotifierController.bodyText", toast));
    }

    /// <summary>One HeroIdentifier per hero, named PREFIX + id.</summary>
    static List<HeroIdentifier> CoreHeroes(string prefix, GameObject parent) =>
        Enum.GetValues(typeof(MadHeroID)).Cast<MadHeroID>().Select(id =>
        {
            // Each identifier is a child of parent. With the prefix characterRotater.heroItemList.
            // and a hero Ninja, the object is named characterRotater.heroItemList.Ninja.
            var h = SceneKit.Add<HeroIdentifier>(prefix + id, parent);
            h.heroID = id;
            return h;
        }).ToList();

    /// <summary>A panel that hides <paramref name="distance"/> away (up for FlyInOutScript, sideways for FlyInOutSideScript).</summary>
    static T CoreFlier<T>(string name, GameObject parent, float distance = 600, bool active = true) where T : FlyInOutScript
    {
        // The where clause lets FlyInOutSideScript through, since it derives from FlyInOutScript.
        // Both types therefore take the distance in disabledDistanceY, even though the side fliers
        // move sideways. A positive value such as 600 and a negative one such as -600 hide a panel
        // in opposite directions.
        T flier = SceneKit.Add<T>(name, parent, active);
        SceneKit.Set(flier, "disabledDistanceY", distance);
        return flier;
    }

    /// <summary>
    /// The controller can sit on the flier's own object, as for the persistent top panel, or on an
    /// always-active parent, as for the bottom currency panel.
    /// </summary>
    static FlierController CoreController(GameObject go, TransitionInOutScript flier)
    {
        var controller = go.AddComponent<FlierController>();
        SceneKit.Set(controller, "selfFlier", flier);
        return controller;
    }

    /// <summary>
    /// T only has to be a MonoBehaviour, so the alt colour is set by field name. Every counter type
    /// passed in must have an alt field.
    /// </summary>
    static T CoreCounter<T>(string name, GameObject parent) where T : MonoBehaviour
    {
        T counter = SceneKit.Add<T>(name, parent);
        SceneKit.Set(counter, "alt", coreRed);
        return counter;
    }

    static T CoreFader<T>(string name, GameObject parent, bool active) where T : TransitionInOutScript
    {
        // The fader is a 60% opaque black Image laid over whatever lies behind it. active decides
        // whether it starts shown; the pause fader starts shown, the shop and reward faders start
        // hidden.
        T fader = SceneKit.Add<T>(name, parent, active);
        fader.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        return fader;
    }

    static void CoreFliers()
    {
        // Every HUD panel is a child of the FlierManager object. The left and right start panels
        // hide in opposite directions, at -600 and 600, and the in-game bottom panel hides
        // downward, at -600.
        flierManager = SceneKit.Add<FlierManager>("FlierManager", canvas);
        GameObject fm = flierManager.gameObject;
        var start = CoreFlier<FlyInOutScript>("FlierManager.startPanelFlier", fm);
        var left = CoreFlier<FlyInOutSideScript>("FlierManager.startLeftPanelFlier", fm, -600);
        var right = CoreFlier<FlyInOutSideScript>("FlierManager.startRightPanelFlier", fm);
        var persistent = CoreFlier<FlyInOutScript>("FlierManager.persistentDataTopPanelFlier", fm);
        var top = CoreFlier<FlyInOutScript>("FlierManager.inGameTopPanelFlier", fm);
        var bottom = CoreFlier<FlyInOutScript>("FlierManager.inGameBottomPanelFlier", fm, -600);
        var pause = CoreFlier<FlyInOutScript>("FlierManager.pausePanelFlier", fm);
        var fader = CoreFader<FadeInOutScript>("FlierManager.pausedBGFader", fm, true);
        // The pause indicator starts inactive. Unlike the panels, it has no flier of its own.
        GameObject indicator = SceneKit.Make("FlierManager.pauseIndicator", fm, false);
        // The persistent top panel's controller sits on the panel itself and drives that same
        // flier. FlierManager receives it as persistantDataFlierCon.
        var persistentCon = CoreController(persistent.gameObject, persistent);
        // Each pair is a FlierManager field name and the object set into it. Values are boxed as
        // object, so each one must match its field's type.
        foreach (var (field, value) in new (string, object)[] {
            ("startPanelFlier", start), ("startLeftPanelFlier", left), ("startRightPanelFlier", right),
            ("persistentDataTopPanelFlier", persistent), ("inGameTopPanelFlier", top), ("inGameBottomPanelFlier", bottom),
            ("pausePanelFlier", pause), ("pausedBGFader", fader), ("pauseIndicator", indicator), ("persistantDataFlierCon", persistentCon) })
            SceneKit.Set(flierManager, field, value);

        SceneKit.Text("FlierManager.startPanelFlier.title", start.gameObject, "Tap to play");
        // The left start panel holds the hero shop button and the hero portrait. The right panel
        // holds the market button.
        SceneKit.Button("OpenHeroShopButton", left.gameObject, () => UIHub.LoadScreen(ScreenType.HERO_SHOP));
        var portrait = SceneKit.Add<HeroImageAutoLoader>("HeroImageAutoLoader", left.gameObject);
        portrait.targetImage = portrait.gameObject.AddComponent<Image>();
        SceneKit.Button("OpenMarketButton", right.gameObject, () => UIHub.LoadScreen(ScreenType.MARKET));
        CoreCounter<GemCountAutoLoader>("GemCountAutoLoader", persistent.gameObject);
        CoreCounter<ButterflyCountAutoLoader>("ButterflyCountAutoLoader", persistent.gameObject);
        CoreCounter<ButterflyDoubleAutoLoader>("ButterflyDoubleAutoLoader", top.gameObject);
        // These lambdas read the static flierManager when clicked. Retry calls OnResumeByPlayer
        // before UIHub.RestartGame(1).
        SceneKit.Button("PauseButton", top.gameObject, () => flierManager.OnPauseByPlayer());
        SceneKit.Button("ResumeButton", pause.gameObject, () => flierManager.OnResumeByPlayer());
        SceneKit.Button("RetryButton", pause.gameObject, () =>
        {
            flierManager.OnResumeByPlayer();
            UIHub.RestartGame(1);
        });
    }

    /// <summary>A screen whose view (inactive until loaded) holds its back button.</summary>
    static T CoreScreen<T>(out GameObject view) where T : GameScreen
    {
        // The screen's object name is UIHub. followed by the type name with its first letter
        // lowered. For MarketUI, that gives UIHub.marketUI, MarketUI.view and MarketUI.backButton.
        // This matches the UIHub field names marketUI, gameOverUI and so on.
        string type = typeof(T).Name;
        T screen = SceneKit.Add<T>("UIHub." + char.ToLower(type[0]) + type.Substring(1), canvas);
        view = SceneKit.Make(type + ".view", screen.gameObject, false);
        SceneKit.Set(screen, "view", view);
        SceneKit.Set(screen, "backButton", SceneKit.Button(type + ".backButton", view));
        return screen;
    }

    /// <summary>
    /// Builds the hero shop as a hidden fader holding one flying panel. The panel holds the shop's
    /// button groups and texts, and a characterRotater carousel whose left and right buttons call
    /// it directly.
    /// </summary>
    static HeroShopUI CoreHeroShop()
    {
        var shop = SceneKit.Add<HeroShopUI>("UIHub.heroShopUI", canvas);
        shop.faderBG = CoreFader<FadeInOutScript>("HeroShopUI.faderBG", shop.gameObject, false);
        // The panel is a child of the fader, so the panel cannot show while the fader's object is
        // inactive.
        var panel = CoreFlier<FlyInOutScript>("HeroShopUI.fliers.0", shop.faderBG.gameObject);
        shop.fliers = new List<TransitionInOutScript> { panel };
        shop.animateTime = 0.4f;
        shop.flyTimeGap = 0.1f;
        shop.spirit = SceneKit.Add<Image>("HeroShopUI.spirit", panel.gameObject);
        // The character sprite and model lists start empty.
        shop.characters = new List<Sprite>();
        shop.charactermodels = new List<GameObject>();
        GameObject p = panel.gameObject;
        // The buy group contains the firefly and gem cost groups, so hiding buyMod also hides both
        // costs. The select group holds only its button.
        GameObject selectMod = SceneKit.Make("HeroShopUI.selectButtonMod", p), buyMod = SceneKit.Make("HeroShopUI.buyButtonMod", p);
        GameObject fireflyMod = SceneKit.Make("HeroShopUI.fireflyCostMod", buyMod), gemMod = SceneKit.Make("HeroShopUI.gemCostMod", buyMod);
        foreach (var (field, value) in new (string, object)[] {
            ("selectButtonMod", selectMod), ("buyButtonMod", buyMod), ("fireflyCostMod", fireflyMod), ("gemCostMod", gemMod),
            ("selectedIndicationMod", SceneKit.Make("HeroShopUI.selectedIndicationMod", p)),
            ("selectbutton", SceneKit.Button("HeroShopUI.selectbutton", selectMod)), ("buyButton", SceneKit.Button("HeroShopUI.buyButton", buyMod)),
            ("fireflyCost", SceneKit.Text("HeroShopUI.fireflyCost", fireflyMod)), ("gemCost", SceneKit.Text("HeroShopUI.gemCost", gemMod)),
            ("characterName", SceneKit.Text("HeroShopUI.characterName", p)), ("abilityDescription", SceneKit.Text("HeroShopUI.abilityDescription", p)) })
            SceneKit.Set(shop, field, value);

        // The carousel and the shop refer to each other. The carousel has charui pointing to the
        // shop, and the shop's left and right buttons call the carousel's moveleft and moveright.
        var carousel = SceneKit.Add<characterRotater>("characterRotater", shop.gameObject);
        carousel.charui = shop;
        // The carousel gets its own HeroIdentifier per hero, separate from the player's
        // heroModels.
        carousel.heroItemList = CoreHeroes("characterRotater.heroItemList.", carousel.gameObject);
        // The secondary and tertiary scale, translation and depth values go to the items one and
        // two places from the centre. Scale shrinks from 0.7 to 0.5 as translation grows from 2 to
        // 3.5.
        carousel.secondaryscale = 0.7f;
        carousel.secondarytranslation = 2f;
        carousel.secondarydepth = 1f;
        carousel.tertiaryscale = 0.5f;
        carousel.tertiarytranslation = 3.5f;
        carousel.tertiarydepth = 2f;
        carousel.animatetime = 0.3f;
        SceneKit.Set(shop, "leftbutton", SceneKit.Button("HeroShopUI.leftbutton", p, carousel.moveleft));
        SceneKit.Set(shop, "rightbutton", SceneKit.Button("HeroShopUI.rightbutton", p, carousel.moveright));
        // The close button calls HideCharSelectionUI on the shop itself.
        SceneKit.Button("CloseHeroShopButton", p, shop.HideCharSelectionUI);
        return shop;
    }

    static void CoreGoals()
    {
        // GoalManager and GoalsUI share the GoalsUI object. The goal set profiles come from the
        // GoalSets assets.
        var manager = SceneKit.Add<GoalManager>("GoalsUI", canvas);
        manager.setProfiles = SceneKit.Assets<GoalSetProfile>("GoalSets").ToList();
        var goals = manager.gameObject.AddComponent<GoalsUI>();
        // The details panel hides at -600 and the progress panel at 600, so they leave in opposite
        // directions. Each gets a FlierController on its own object.
        var details = CoreFlier<FlyInOutSideScript>("GoalsUI.goalDetailsFlierController", goals.gameObject, -600);
        var progress = CoreFlier<FlyInOutSideScript>("GoalsUI.goalProgressFlierController", goals.gameObject, 600);
        goals.goalDetailsFlierController = CoreController(details.gameObject, details);
        goals.goalProgressFlierController = CoreController(progress.gameObject, progress);
        goals.title = SceneKit.Text("GoalsUI.title", details.gameObject);
        goals.rewardAmountText = SceneKit.Text("GoalsUI.rewardAmountText", details.gameObject);
        goals.detailsList = SceneKit.Make("GoalsUI.detailsList", details.gameObject);
        // The reward claim group starts inactive and holds the second reward amount text and the
        // claim button, so they appear together.
        goals.rewardClaimRoot = SceneKit.Make("GoalsUI.rewardClaimRoot", details.gameObject, false);
        goals.rewardAmountText2 = SceneKit.Text("GoalsUI.rewardAmountText2", goals.rewardClaimRoot);
        goals.rewardClaimButton = SceneKit.Button("GoalsUI.rewardClaimButton", goals.rewardClaimRoot);
        goals.claimButtonText = SceneKit.Text("GoalsUI.claimButtonText", goals.rewardClaimButton.gameObject, "Claim");
        goals.detailItems = new List<GoalItemPrefabUI>();
        goals.progressionItems = new List<GoalProgressionItemPrefabUI>();
        // Index i builds both a detail item under detailsList and a progression row under the
        // progress panel. That keeps detailItems and progressionItems the same length,
        // GOALS_PER_SET, with matching indexes.
        for (int i = 0; i < GoalManager.GOALS_PER_SET; i++)
        {
            var item = SceneKit.Add<GoalItemPrefabUI>("GoalsUI.detailItems." + i, goals.detailsList);
            item.normalTextColor = Color.white;
            item.completedTextColor = coreGreen;
            // Child names extend the item's own name, for example
            // GoalsUI.detailItems.0.description.
            item.description = SceneKit.Text(item.name + ".description", item.gameObject);
            item.tickObject = SceneKit.Make(item.name + ".tickObject", item.gameObject);
            item.highlightObject = SceneKit.Make(item.name + ".highlightObject", item.gameObject);
            item.tickBGImage = SceneKit.Add<Image>(item.name + ".tickBGImage", item.gameObject);
            goals.detailItems.Add(item);

            var row = SceneKit.Add<GoalProgressionItemPrefabUI>("GoalsUI.progressionItems." + i, progress.gameObject);
            row.normalTextColor = Color.white;
            row.completedTextColor = coreGreen;
            row.progressText = SceneKit.Text(row.name + ".progressText", row.gameObject);
            row.iconImage = SceneKit.Add<Image>(row.name + ".iconImage", row.gameObject);
            goals.progressionItems.Add(row);
        }
    }

    /// <summary>
    /// Built like the hero shop: a hidden dark fader holding one flying panel, with animateTime 0.4
    /// and flyTimeGap 0.1.
    /// </summary>
    static void CoreDailyReward()
    {
        var reward = SceneKit.Add<DailyRewardAnimator>("DailyRewardAnimator", canvas);
        reward.faderBG = CoreFader<FadeInOutScript>("DailyRewardAnimator.faderBG", reward.gameObject, false);
        var panel = CoreFlier<FlyInOutScript>("DailyRewardAnimator.fliers.0", reward.faderBG.gameObject);
        GameObject p = panel.gameObject;
        reward.fliers = new List<TransitionInOutScript> { panel };
        reward.animateTime = 0.4f;
        reward.flyTimeGap = 0.1f;
        // The chest and the two reward cards start inactive. Only their transforms are kept, and
        // each card's amount text is its child.
        reward.chest = SceneKit.Make("DailyRewardAnimator.chest", p, false).transform;
        reward.card_gem = SceneKit.Make("DailyRewardAnimator.card_gem", p, false).transform;
        reward.card_flies = SceneKit.Make("DailyRewardAnimator.card_flies", p, false).transform;
        reward.gemtext = SceneKit.Text("DailyRewardAnimator.gemtext", reward.card_gem.gameObject);
        reward.flytext = SceneKit.Text("DailyRewardAnimator.flytext", reward.card_flies.gameObject);
        reward.dailrewardtitle = SceneKit.Add<Image>("DailyRewardAnimator.dailrewardtitle", p);
        reward.endbtn = SceneKit.Button("DailyRewardAnimator.endbtn", p);
        // The chest rises 100 over 0.5; the cards rise 150 over 0.5, with vertical 100, horizontal
        // 150 and a maximum scale of 1.5.
        reward.chestuptime = 0.5f;
        reward.chestupdistance = 100;
        reward.carduptime = 0.5f;
        reward.cardupdistance = 150;
        reward.cardupdistanceV = 100;
        reward.cardupdistanceH = 150;
        reward.cardmaxscale = 1.5f;
        // The reward sizes are set here: 10, 100 and 5.
        reward.gemrewardsize = 10;
        reward.flyrewardsize = 100;
        reward.fbgemrewardsize = 5;
    }

    static void CoreRating()
    {
        var rating = SceneKit.Add<RatingManager>("RatingManager", canvas);
        var flier = CoreFlier<FlyInOutScript>("RatingManager.ratingflier", rating.gameObject);
        GameObject p = flier.gameObject;
        GameObject holder = SceneKit.Make("RatingManager.submitButtonHolder", p);
        // Five star buttons, indexed 0 to 4, all on the rating panel.
        var stars = Enumerable.Range(0, 5).Select(i => SceneKit.Button("RatingManager.StarButtons." + i, p)).ToArray();
        // StarImgs pairs each star with an inactive Image child of the same index. The request
        // gaps are boxed ints, 1 and 3, so the fields must be int.
        foreach (var (field, value) in new (string, object)[] {
            ("ratingflier", flier), ("cancelButton", SceneKit.Button("RatingManager.cancelButton", p)),
            ("laterButton", SceneKit.Button("RatingManager.laterButton", p)), ("BGButton", SceneKit.Button("RatingManager.BGButton", p)),
            ("StarButtons", stars), ("StarImgs", stars.Select((s, i) => SceneKit.Add<Image>("RatingManager.StarImgs." + i, s.gameObject, false)).ToArray()),
            ("submitButtonHolder", holder), ("submitButton", SceneKit.Button("RatingManager.submitButton", holder)),
            ("initialRequestGap", 1), ("regularRequestGap", 3) })
            SceneKit.Set(rating, field, value);
    }

    /// <summary>Two lanes of clouds high above the level, and two cloud prefabs.</summary>
    static void CoreSky()
    {
        var sky = SceneKit.Add<SkyCloudManager>("SkyCloudManager");
        // The array is indexed at 0 and 1, so the CloudAnimations assets must hold at least two
        // entries.
        CloudAnimation[] animations = SceneKit.Assets<CloudAnimation>("CloudAnimations");
        var prefabs = new GameObject[2];
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i] = SceneKit.Prefab("SkyCloudManager.allCloudPrefabs." + i);
            var cloud = prefabs[i].AddComponent<CloudBehaviour>();
            // Each prefab gets one CloudColor on a child sprite. The colour darkens from white to
            // bluish grey for night and a darker blue for late night.
            cloud.allClouds = new[] { new CloudColor {
                spRnd = SceneKit.Add<SpriteRenderer>(prefabs[i].name + ".sprite", prefabs[i]),
                dayColor = Color.white, nightColor = new Color(0.4f, 0.4f, 0.6f), lateNightColor = new Color(0.15f, 0.15f, 0.3f) } };
            // The first half of the way on the gusty animation, the rest drifting.
            SceneKit.Set(cloud, "allAnimations", new[] {
                new CloudAnimDescriptor { sliceMax = 0.5f, animationData = animations[1] },
                new CloudAnimDescriptor { sliceMax = 1f, animationData = animations[0] } });
            SceneKit.Set(cloud, "travelDistanceInX", 15f);
        }
        // Each lane has two spawn points 1 unit apart in height, and lanes are 3 apart. Lane 0
        // spawns at y 8 and 9, lane 1 at y 11 and 12, all at x -15 and z 20.
        var lanes = new LaneDescriptor[2];
        for (int l = 0; l < lanes.Length; l++)
            lanes[l] = new LaneDescriptor
            {
                laneName = "lane" + l,
                spawnAllowablePositions = Enumerable.Range(0, 2).Select(s =>
                {
                    Transform t = SceneKit.Make("SkyCloudManager.lane" + l + ".spawn" + s, sky.gameObject).transform;
                    t.position = new Vector3(-15, 8 + 3 * l + s, 20);
                    return t;
                }).ToArray(),
            };
        SceneKit.Set(sky, "laneDescription", new AllLaneDescription { allLanes = lanes });
        SceneKit.Set(sky, "allCloudPrefabs", prefabs);
        // The lower spawn bound keeps the position it was made with. The upper bound is moved to y
        // 20.
        Transform low = SceneKit.Make("SkyCloudManager.cloudSpawnAreaYPos1", sky.gameObject).transform;
        Transform high = SceneKit.Make("SkyCloudManager.cloudSpawnAreaYPos2", sky.gameObject).transform;
        high.position = new Vector3(0, 20, 0);
        SceneKit.Set(sky, "cloudSpawnAreaYPos1", low);
        SceneKit.Set(sky, "cloudSpawnAreaYPos2", high);
    }
}
