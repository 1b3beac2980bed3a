/*
 * Binds the GoalManager on the same GameObject to two fliers: a details flier and an in-game
 * progress flier. The details flier shows the set title, the reward, the claim button and the
 * per-goal items. Awake initialises the manager first, then registers each flier with a visibility
 * condition and a loader. It also subscribes to progress events, so progress items refresh as
 * goals advance; OnDestroy undoes both. Tutorial state is read once in Awake and hides both fliers
 * for this object's lifetime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoalsUI : MonoBehaviour
{
    public FlierController goalDetailsFlierController;
    public FlierController goalProgressFlierController;
    public Text title;

    public GameObject rewardClaimRoot;
    public GameObject detailsList;
    public Text rewardAmountText;
    public Text rewardAmountText2;
    public Button rewardClaimButton;

    public Text claimButtonText;

    public List<GoalItemPrefabUI> detailItems = null;
    public List<GoalProgressionItemPrefabUI> progressionItems = null;

    GoalManager gm;
    bool tutorialBlock;

    private void Awake()
    {
        // Captured once; a tutorial that ends later does not unblock the fliers until this
        // component is recreated.
        tutorialBlock = TutorialScript.isTutorialRunning;
        gm = GetComponent<GoalManager>();
        // Initialised before the fliers are registered, so their loaders and conditions can query
        // the manager.
        gm.Init();
        goalDetailsFlierController.Init(GoalDetailsFlierCondition, this, LoadDetailsFlierData);
        goalProgressFlierController.Init(GoalProgressFlierCondition, this, LoadProgressFlierData);
        gm.onTrackProgress += UpdateProgressionElement;
    }

    private void OnDestroy()
    {
        goalDetailsFlierController.DeInit();
        goalProgressFlierController.DeInit();
        gm.onTrackProgress -= UpdateProgressionElement;
    }

    void LoadDetailsFlierData()
    {
        if (GoalManager.allGoalSetDone)
        {
            rewardClaimRoot.SetActive(false);
            detailsList.SetActive(false);
            title.text = "COMPLETED";
        }
        else
        {
            title.text = gm.currentGoalSetProfile.setTitle;

            rewardAmountText.text = gm.currentGoalSetProfile.fireflyReward.ToString();
            rewardAmountText2.text = gm.currentGoalSetProfile.fireflyReward.ToString();

            // Removing first keeps repeated loads from stacking listeners, which would run OnClaim
            // several times per click.
            rewardClaimButton.onClick.RemoveListener(OnClaim);
            rewardClaimButton.onClick.AddListener(OnClaim);

            bool setComplete = GoalManager.IsReadyToReward();
            // The claim section appears only when the current set is ready to reward and the menu
            // state is MENU.
            rewardClaimRoot.SetActive(setComplete && UIHub.menuState == MenuState.MENU);

            // Assumes detailItems holds at least GOALS_PER_SET entries.
            for (int i = 0; i < GoalManager.GOALS_PER_SET; i++)
            {
                detailItems[i].Load(gm.GetGoalTrackingData(i));
            }
        }
    }

    void LoadProgressFlierData()
    {
        if (GoalManager.allGoalSetDone)
        {
            //Do Nothing!
        }
        else
        {
            for (int i = 0; i < GoalManager.GOALS_PER_SET; i++)
            {
                progressionItems[i].Load(gm.GetGoalTrackingData(i));
            }
        }
    }

    void OnClaim()
    {
        gm.OnClaim();
        // Closes the details flier at once, then forces it open again in the completion callback.
        goalDetailsFlierController.ForceSetState(false, 0, () =>
        {
            goalDetailsFlierController.ForceSetState(true, 0.5f);
        });      
    }

    void UpdateProgressionElement(GoalTrack track, bool completion)
    {
        if (GoalManager.allGoalSetDone)
        {
            //Do Nothing!
        }
        else
        {
            int index = track.goalIndex;
            // The track's goalIndex selects the list entry, so progressionItems must cover every
            // index the manager raises events for.
            progressionItems[index].Load(track);
        }
    }

    bool GoalDetailsFlierCondition()
    {
        if (tutorialBlock) return false;
        bool condition = false;
        // Hero states other than INITIAL and INGAME leave the condition false.
        switch (PlayerManager.heroState)
        {
            case HeroState.INITIAL:
                condition = UIHub.menuState == MenuState.MENU;
                break;
            case HeroState.INGAME:
                // During a run the details flier shows only while the menu state is FROZE.
                condition = UIHub.menuState == MenuState.FROZE;
                break;
        }
        return condition;
    }

    bool GoalProgressFlierCondition()
    {
        // Hidden once every set is done, or while the current set is waiting for its reward to be
        // claimed.
        if (GoalManager.allGoalSetDone) return false;
        if (GoalManager.IsReadyToReward()) return false;
        if (tutorialBlock) return false;

        bool condition = false;
        switch (PlayerManager.heroState)
        {
            case HeroState.INGAME:
                // In game it shows in any menu state except MENU; outside INGAME it stays hidden.
                condition = UIHub.menuState != MenuState.MENU;
                break;
        }
        return condition;
    }
}
