/*
 * Runs the hero shop screen. Load starts a fade-in, and SetHighlightedHeroOnUI fills the name,
 * description, cost and button widgets from one hero profile. Each call rebinds the select and buy
 * listeners to that profile. A successful purchase unlocks the hero and refreshes the widgets. On
 * a shortfall, the player gets a prompt whose confirm path fades the screen out and then opens the
 * market. Every show and hide goes through ChangeStateCo, which runs the flier animations
 * alongside the background fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class HeroShopUI: MonoBehaviour, IGameScreen 
{
    public FadeInOutScript faderBG;
    public float animateTime;
    [Space(10)]
    public List<TransitionInOutScript> fliers;
    /// <summary>
    /// Entry delay per flier index; with a gap of 0.1, fliers 0, 1 and 2 start after 0, 0.1 and 0.2
    /// seconds. Exit transitions use no delay.
    /// </summary>
    public float flyTimeGap;
    [Space(10)]
    public Image spirit;
    public List<Sprite> characters;
    public List<GameObject> charactermodels;
    int selectionindex = 0;

    [SerializeField]
    private GameObject fireflyCostMod;
    [SerializeField]
    private GameObject gemCostMod;
    [SerializeField]
    private GameObject selectButtonMod;
    [SerializeField]
    private GameObject buyButtonMod;
    [SerializeField]
    private GameObject selectedIndicationMod;
    [Space]
    [SerializeField]
    private Button leftbutton;
    [SerializeField]
    private Button rightbutton;
    [SerializeField]
    private Button selectbutton;
    [SerializeField]
    private Button buyButton;
    [Space]
    [SerializeField]
    private Text fireflyCost;
    [SerializeField]
    private Text gemCost;
    [SerializeField]
    private Text characterName;
    [SerializeField]
    private Text abilityDescription;

    characterRotater heroRotater;
    #region IGameScreen
    ScreenType IGameScreen.screenType
    {
        get
        {
            return ScreenType.HERO_SHOP;
        }
    }
    /// <summary>
    /// The transition runs as a coroutine, so Load returns before the fade-in finishes.
    /// </summary>
    void IGameScreen.Load(int stateCode, Action onClose)
    {
        StartCoroutine(ChangeStateCo(true));
        LoadAppropriateImages();
    }
    #endregion
    public void SetHighlightedHeroOnUI(MadHeroProfile profile)
    {
        characterName.text = profile.title;
        abilityDescription.text = $"{profile.abilityDescription}";
        selectedIndicationMod.SetActive(profile.isSelected);
        if (profile.isUnlocked)
        {
            //Already unlocked

            //Disable buy button.
            buyButtonMod.SetActive(false);

            //Enable or disable the select button based on selected state
            if (!profile.isSelected)
            {

                // The listener list is cleared just before binding, so a click runs only this
                // profile's closure and not ones left from heroes highlighted earlier.
                selectButtonMod.SetActive(true);

                //Change select behavior in case of clicks.
                selectbutton.onClick.RemoveAllListeners();
                selectbutton.onClick.AddListener(() =>
                {
                    //Analytics
                    CyneDorAnalyticsHandler.ReportHero(CyneDorAnalyticsHandler.Actions_HeroMenu.SELECT, PlayerManager.instance.madHeroManager.currentlySelectedHeroID);
                    //Will prepare for this hero.                        
                    PlayerManager.instance.madHeroManager.currentlySelectedHeroID = profile.heroID;
                    // Comes after the ID assignment so the visuals pick up the newly chosen hero.
                    PlayerManager.instance.SetCurrentHeroVisuals();
                    HideCharSelectionUI();
                });


            }
            else
            {
                selectButtonMod.SetActive(false);
            }
        }
        else
        {
            //Not unlocked.
            selectButtonMod.SetActive(false);
            buyButtonMod.SetActive(true);

            // Exactly one cost widget is visible, and both texts get the same cost, so only the
            // shown currency matters.
            gemCostMod.SetActive(profile.needsGem); // show gem
            fireflyCostMod.SetActive(!profile.needsGem); //else bugs firefly

            fireflyCost.text = profile.cost.ToString();
            gemCost.text =  profile.cost.ToString();

            //Change behavior on click.
            buyButton.onClick.RemoveAllListeners();
            // Cleared and rebound like the select button; canUnlock is read at click time, not
            // when the listener is bound.
            buyButton.onClick.AddListener(() =>
            {
                // After UnlockNow, calling SetHighlightedHeroOnUI again with the same profile
                // rebuilds the widgets and listeners from its new state.
                if (profile.canUnlock)
                {
                    //Unlock      
                    profile.UnlockNow();
                    //Recursively call for updates.
                    SetHighlightedHeroOnUI(profile);

                    //Analytics
                    CyneDorAnalyticsHandler.ReportHero(CyneDorAnalyticsHandler.Actions_HeroMenu.BUY_SUCCESS, profile.heroID);
                }
                else
                {
                    //Trying to unlock but failed. Go to either firefly or gem market.
                    string message = profile.needsGem? "Not enough gems! Buy more from the shop?": "Not enough coins! Buy more from the shop?";
                    // The first callback runs on confirm and the second reports a cancel.
                    // Confirming fades out first and opens the market only when the fade
                    // completes.
                    SimpleMessageManager.Msg(message,"Shop",()=>
                    {
                        StartCoroutine(ChangeStateCo(false, OnGoToShopConfirmation)); //Go to shop, with callback.

                        //Analytics
                        CyneDorAnalyticsHandler.ReportHero(CyneDorAnalyticsHandler.Actions_HeroMenu.BUY_REDIRECT, profile.heroID);
                    },()=>
                    {
                        //Analytics
                        CyneDorAnalyticsHandler.ReportHero(CyneDorAnalyticsHandler.Actions_HeroMenu.BUY_CANCEL, profile.heroID);
                    });
                }
            });
        }
    }

    /// <summary>
    /// Runs as the completion callback of the fade-out. This path does not call UIHub.UnloadLast,
    /// unlike HideCharSelectionUI.
    /// </summary>
    void OnGoToShopConfirmation()
    {
        //Go to shop
        UIHub.LoadScreen(ScreenType.MARKET, 1);
        CyneDorAnalyticsHandler.Report_MarketAccess(CyneDorAnalyticsHandler.Labels_MarketSource.hero_cash_shortage);
    }

    void Start()
    {
        heroRotater = GetComponentInChildren<characterRotater>();
    }

    void LoadAppropriateImages()
    {
    }

    public void HideCharSelectionUI()
    {
        //Turn off the screen.
        StartCoroutine(ChangeStateCo(false));

        //Notify hub.
        UIHub.UnloadLast();
    }
    /// <summary>
    /// Unlike HideCharSelectionUI, this does not notify UIHub; the callback runs after the fade-out
    /// ends.
    /// </summary>
    public void HideCharSelectionUIWithCallback(Action onTransitionComplete)
    {
        //Turn off the screen.
        StartCoroutine(ChangeStateCo(false, onTransitionComplete));
    }
    /// <summary>
    /// Flier coroutines are started but not awaited; only the background fade gates the callback.
    /// On entry, flier i ends at animateTime plus i times flyTimeGap, so later fliers can still be
    /// moving when the callback fires.
    /// </summary>
    private IEnumerator ChangeStateCo(bool enable, Action onTransitionComplete=null)
    {
        //animate
        if (enable)
        {
            //Fade In
            faderBG.gameObject.SetActive(true);


            //Flyer Transitions
            for (int i = 0; i < fliers.Count; i++)
            {
                StartCoroutine(fliers[i].TransitionCO(enable, animateTime, i * flyTimeGap));
            }

            // Background was activated above so its fade-in is visible.
            yield return StartCoroutine(faderBG.TransitionCO(enable, animateTime));
        }
        else
        {

            //Play transitions on the way out
            for (int i = 0; i < fliers.Count; i++)
            {
                StartCoroutine(fliers[i].TransitionCO(enable, animateTime));
            }

            //Fade Out
            yield return StartCoroutine(faderBG.TransitionCO(enable, animateTime));
            // Deactivated only after the fade-out completes, so the fade can be seen.
            faderBG.gameObject.SetActive(false);

        }

        //Callback
        onTransitionComplete?.Invoke();
    }
}
