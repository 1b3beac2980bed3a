/*
 * Keeps the gem and firefly totals in static HardData values, so they can change even when no
 * PlayerManager exists; the change events fire only through the current instance. The hero state
 * follows the level: kick-off sets INGAME, and a scene reset sets INITIAL and clears the run's
 * firefly count. Fireflies gained while INGAME also add to the run total. Start shows only the
 * model of the selected hero.
 */
using System;
using System.Collections.Generic;
using FishSpace;
using UnityEngine;

/// <summary>
/// The player: hero state of the run, gem and firefly balances, and the hero model shown.
/// </summary>
public class PlayerManager : MonoBehaviour, IAttacker {

    public static PlayerManager instance;
    public static IAttacker playerAttacker { get { return instance; } }

    static readonly HardData<int> gems = new HardData<int>("PLAYER_GEM_BALANCE", 0);
    static readonly HardData<int> fireflies = new HardData<int>("PLAYER_FIREFLY_BALANCE", 0);

    static HeroState _heroState = HeroState.INITIAL;
    public static event Action onHeroStateChanged;

    public static HeroState heroState {
        get { return _heroState; }
        private set {
            // Setting the same state again raises no event.
            if (_heroState == value) { return; }
            _heroState = value;
            if (onHeroStateChanged != null) { onHeroStateChanged(); }
        }
    }

    /// <summary>total, delta</summary>
    public event Action<int, int> playerActionHasChangedGemCount;
    public event Action<int> playerActionHasChangedFireflyCount;
    public event Action<int> playerActionHasChangedFireflyCountOfThisRun;

    /// <summary>One model per hero, each marked by its HeroIdentifier.</summary>
    [SerializeField] List<HeroIdentifier> heroModels = new List<HeroIdentifier>();

    int fireflyCollectedOnThisRun;

    public MadHeroManager madHeroManager { get { return ReferenceHub.instance.heroAssets; } }

    void Awake() {
        // The last PlayerManager to wake becomes the instance that the static methods report
        // through.
        instance = this;
        // A loaded level starts before kick-off.
        _heroState = HeroState.INITIAL;
    }

    void Start() {
        LevelManager.instance.onKickOff += OnKickOff;
        // Both subscriptions are made in Start, so LevelManager.instance and ReferenceHub.instance
        // must already be set by then.
        ReferenceHub.instance.resetManager.onGameSceneReset += OnReset;
        SetCurrentHeroVisuals();
    }

    void OnDestroy() {
        // The field is cleared only while it still points here, so a newer instance is not lost
        // when an older one is destroyed.
        if (instance == this) { instance = null; }
    }

    void OnKickOff() { heroState = HeroState.INGAME; }

    void OnReset() {
        fireflyCollectedOnThisRun = 0;
        // Listeners see the run count drop back to 0.
        if (playerActionHasChangedFireflyCountOfThisRun != null) { playerActionHasChangedFireflyCountOfThisRun(0); }
        heroState = HeroState.INITIAL;
    }

    public int GetFireflyCollectedOnThisRun() { return fireflyCollectedOnThisRun; }

    public void SetCurrentHeroVisuals() {
        var selected = madHeroManager.currentlySelectedHeroID;
        foreach (var model in heroModels) {
            // Only models whose heroID equals the selected one stay active; if none match, no
            // model is shown.
            model.gameObject.SetActive(model.heroID == selected);
        }
    }

    public static int GetGemBalance() { return gems.value; }

    public static int GetFireflyBalance() { return fireflies.value; }

    public static void AddRemoveGems(int delta) {
        gems.value += delta;
        // The balance changes even with no instance; only the event needs one. Listeners get the
        // new total and then the delta, for example 100 and -20 after spending 20 from 120.
        if (instance != null && instance.playerActionHasChangedGemCount != null) {
            instance.playerActionHasChangedGemCount(gems.value, delta);
        }
    }

    public static void AddRemoveFireFlies(int delta) {
        fireflies.value += delta;
        // With no instance, neither the balance event nor the run count is updated.
        if (instance == null) { return; }
        if (instance.playerActionHasChangedFireflyCount != null) { instance.playerActionHasChangedFireflyCount(fireflies.value); }
        // Only fireflies gained while playing count toward the run.
        if (heroState == HeroState.INGAME && delta > 0) {
            // Collecting 5 in game while the run stands at 10 raises it to 15; a negative delta
            // lowers the balance but never the run count.
            instance.fireflyCollectedOnThisRun += delta;
            if (instance.playerActionHasChangedFireflyCountOfThisRun != null) {
                instance.playerActionHasChangedFireflyCountOfThisRun(instance.fireflyCollectedOnThisRun);
            }
        }
    }
}
