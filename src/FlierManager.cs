/*
 * Drives the animated UI panels through a run: the start panels slide in on each scene reset and
 * out at kickoff, the in-game top and bottom panels follow play, pause, resume and tutorial state,
 * and a menu overlay can hide whichever start or pause panels are showing. Start subscribes
 * OnReset to the scene-reset event and runs it once. OnReset subscribes KickOffTheGame to the
 * level's kickoff event, and KickOffTheGame removes itself and sets isPostKickOff so that later
 * start-panel requests are ignored. The persistent-data flier is given EC_PersistantFlier as its
 * condition. Pause and resume raise onMenuStateChanged so listeners can re-read the menu state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlierManager : MonoBehaviour {

    /// <summary>
    /// Duration passed to every transition this class starts.
    /// </summary>
    const float animateTime_Default = 0.4f;

    [SerializeField]
    TransitionInOutScript startPanelFlier;
    [SerializeField]
    TransitionInOutScript startLeftPanelFlier;
    [SerializeField]
    TransitionInOutScript startRightPanelFlier;

    [SerializeField]
    TransitionInOutScript persistentDataTopPanelFlier;

    [SerializeField]
    TransitionInOutScript inGameTopPanelFlier;
    [SerializeField]
    TransitionInOutScript inGameBottomPanelFlier;

    [SerializeField]
    TransitionInOutScript pausePanelFlier;

    [SerializeField]
    TransitionInOutScript pausedBGFader;
    [SerializeField]
    GameObject pauseIndicator;

    [SerializeField]
    FlierController persistantDataFlierCon;

    public static event Action onMenuStateChanged;

    private MenuState menuState {
        get { return UIHub.menuState; }
    }

    private HeroState heroState {
        get { return PlayerManager.heroState; }
    }

    /// <summary>
    /// Set once kickoff has been handled and cleared by OnReset; it stops KickOffTheGame from
    /// running twice and keeps EnableFliers_OnStartAdCallback from showing the start panels again
    /// during play.
    /// </summary>
    private bool isPostKickOff = false;

    public bool isPaused = false;

    private void OnReset() {

        // During the tutorial the start panels are deactivated outright, so KickOffTheGame later
        // skips their exit transitions because it checks activeInHierarchy.
        if (TutorialScript.isTutorialRunning) {
            startPanelFlier.gameObject.SetActive(false);
            startLeftPanelFlier.gameObject.SetActive(false);
            startRightPanelFlier.gameObject.SetActive(false);
        } else {
            startPanelFlier.gameObject.SetActive(true);
            startLeftPanelFlier.gameObject.SetActive(true);
            startRightPanelFlier.gameObject.SetActive(true);
        }


        // Subscribed on every reset; KickOffTheGame removes this handler when it runs.
        LevelManager.instance.onKickOff += KickOffTheGame;
        isPostKickOff = false;

        isPaused = false;

        EnableInGameElements(false);

        EnableFliers_OnStartAdCallback();

        persistantDataFlierCon.ForceSetState(false);
        persistantDataFlierCon.ForceSetState(true);
    }

    void Start() {
        ReferenceHub.instance.resetManager.onGameSceneReset += OnReset;
        if (TutorialScript.isTutorialRunning) {
            // KickOffTheGame leaves the in-game panels hidden while the tutorial runs, so this
            // handler shows them when the tutorial finishes.
            TutorialScript.instance.onTutorialIsOver += () => {
                EnableInGameElements(true);
            };
        }

        persistantDataFlierCon.Init(EC_PersistantFlier, this);

        OnReset();
    }

    void OnDestroy() {
        persistantDataFlierCon.DeInit();
    }

    /// <summary>
    /// Decides whether the persistent-data flier should show, from hero state and menu state;
    /// during the tutorial it is always false. For example, INGAME with FROZE gives true, while
    /// INGAME with MENU or INGAME gives false. INITIAL and DEAD give false only with MENU and true
    /// otherwise, and any other hero state gives true.
    /// </summary>
    bool EC_PersistantFlier() {
        if (TutorialScript.isTutorialRunning) {
            return false;
        } else {
            switch (heroState) {
                case HeroState.INITIAL:
                    switch (menuState) {
                        case MenuState.MENU:
                            return false;
                    }
                    return true;

                case HeroState.INGAME:
                    switch (menuState) {
                        case MenuState.MENU:

                            break;
                        case MenuState.FROZE:
                            return true;
                        case MenuState.INGAME:

                            break;
                    }
                    return false;

                case HeroState.DEAD:
                    switch (menuState) {
                        case MenuState.MENU:
                            return false;
                        case MenuState.FROZE:

                            break;
                        case MenuState.INGAME:

                            break;
                    }
                    return true;
            }

            return true;
        }
    }

    public void KickOffTheGame() {
        if (isPostKickOff) { return; }

        LevelManager.instance.onKickOff -= KickOffTheGame;
        isPostKickOff = true;

        if (!TutorialScript.isTutorialRunning) {
            EnableInGameElements(true);
        }

        // Panels deactivated for the tutorial are skipped, so no exit transition runs on an
        // inactive object.
        if (startPanelFlier.gameObject.activeInHierarchy) {
            startPanelFlier.TransitionDo(this, false, animateTime_Default);
        }
        if (startLeftPanelFlier.gameObject.activeInHierarchy) {
            startLeftPanelFlier.TransitionDo(this, false, animateTime_Default);
        }
        if (startRightPanelFlier.gameObject.activeInHierarchy) {
            startRightPanelFlier.TransitionDo(this, false, animateTime_Default);
        }
    }

    public static void RaiseMenuChangedEvent() {
        if (onMenuStateChanged != null) { onMenuStateChanged(); }
    }

    /// <summary>
    /// The pause indicator appears only after the background fade-in finishes, through the fader's
    /// completion callback; meanwhile the pause panel slides in, the in-game panels are hidden and
    /// listeners are notified.
    /// </summary>
    public void OnPauseByPlayer() {
        isPaused = true;

        StartCoroutine(
           pausedBGFader.TransitionCO(true, animateTime_Default, 0f, () => {
               pauseIndicator.SetActive(true);
           })
       );
        StartCoroutine(
            pausePanelFlier.TransitionCO(true, animateTime_Default)
        );

        EnableInGameElements(false);

        if (onMenuStateChanged != null) { onMenuStateChanged(); }
    }

    /// <summary>
    /// callback is optional; it runs, after the pause indicator is hidden, only once the pause
    /// panel has finished transitioning out.
    /// </summary>
    public void OnResumeByPlayer(Action callback=null) {
        isPaused = false;

        StartCoroutine(
            pausedBGFader.TransitionCO(false, animateTime_Default)
        );

        StartCoroutine(
            pausePanelFlier.TransitionCO(false, animateTime_Default, 0f, () => {
                pauseIndicator.SetActive(false);
                if (!object.ReferenceEquals(callback, null)) { callback(); }
            })
        );

        EnableInGameElements(true);

        if (onMenuStateChanged != null) { onMenuStateChanged(); }
    }
    
    //---------------------

    public void EnableFliers_OnStartAdCallback() {
        // After kickoff this does nothing, so an ad callback that arrives mid-run cannot bring the
        // start panels back.
        if (isPostKickOff) { return; }

        StartCoroutine(
            startPanelFlier.TransitionCO(true, animateTime_Default)
        );
        StartCoroutine(
            startLeftPanelFlier.TransitionCO(true, animateTime_Default)
        );
        StartCoroutine(
            startRightPanelFlier.TransitionCO(true, animateTime_Default)
        );
    }

    /// <summary>
    /// Unlike the enable path, this has no kickoff guard and always starts the exit transitions.
    /// </summary>
    public void DisableFliers_OnStartAd() {
        StartCoroutine(
            startPanelFlier.TransitionCO(false, animateTime_Default)
        );
        StartCoroutine(
            startLeftPanelFlier.TransitionCO(false, animateTime_Default)
        );
        StartCoroutine(
            startRightPanelFlier.TransitionCO(false, animateTime_Default)
        );
    }

    public void EnableInGameElements(bool enable) {

        Debug.LogWarning("in game elements caled to" + enable.ToString());

        StartCoroutine(
            inGameTopPanelFlier.TransitionCO(enable, animateTime_Default)
        );
        StartCoroutine(
            inGameBottomPanelFlier.TransitionCO(enable, animateTime_Default)
        );
    }
    
    //---------------------

    List<TransitionInOutScript> showTimeDisabledTransitionItems = new List<TransitionInOutScript>(15);

    /// <summary>
    /// When show is true, time is frozen with timeScale 0, and each of the three start panels and
    /// the pause panel that reports isEnabled is hidden and remembered. When show is false, time is
    /// restored to 1 unless UIHub reports a pause, exactly the remembered panels are shown again,
    /// and the list is emptied. A false call with no earlier true call shows nothing because the
    /// list is empty.
    /// </summary>
    public void MenuTransitionManager(bool show) {
        if (show) {

            Time.timeScale = 0f;

            showTimeDisabledTransitionItems.Clear();

            if (startPanelFlier.isEnabled) {
                showTimeDisabledTransitionItems.Add(startPanelFlier);
            }

            if (startLeftPanelFlier.isEnabled) {
                showTimeDisabledTransitionItems.Add(startLeftPanelFlier);
            }

            if (startRightPanelFlier.isEnabled) {
                showTimeDisabledTransitionItems.Add(startRightPanelFlier);
            }

            if (pausePanelFlier.isEnabled) {
                showTimeDisabledTransitionItems.Add(pausePanelFlier);
            }

            foreach (var item in showTimeDisabledTransitionItems) {
                item.TransitionDo(this, false, animateTime_Default);
            }
            
        } else {
            // Time stays frozen while the game is paused, so closing the menu does not resume a
            // paused game.
            if (!UIHub.IsGamePaused()) { Time.timeScale = 1f; }

            foreach (var item in showTimeDisabledTransitionItems) {
                item.TransitionDo(this, true, animateTime_Default);
            }

            showTimeDisabledTransitionItems.Clear();
        }
    }
}
