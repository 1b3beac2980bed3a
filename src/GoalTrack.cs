/*
 * Tracks one goal: it counts the points gained in memory and compares them with the profile's
 * target score. When the count reaches the target it reports completion to PDATA under the goal's
 * index. Completion is always read back from PDATA rather than stored here, so `progress` and
 * `isComplete` reflect what PDATA holds. `description` builds display text from the goal's ID and
 * target.
 */
using UnityEngine;

public class GoalTrack
{
    public GoalTrack(GoalProfile profile, int goalIndex)
    {
        this.profile = profile;
        this.goalIndex = goalIndex;
        // The count starts at zero on every construction and is not loaded from PDATA, so an
        // unfinished goal shows 0 progress until AddProgress is called.
        gainedProgressPoint = 0;
    }

    public GoalProfile profile;
    /// <summary>
    /// Key for PDATA completion lookups and reports; GoalsUI also uses it to pick which progression
    /// item to refresh.
    /// </summary>
    public int goalIndex { get; private set; }
    /// <summary>
    /// Queried from PDATA on each access, so a completion reported by any GoalTrack with the same
    /// index shows here.
    /// </summary>
    public bool isComplete { get { return PDATA.Goal_IsComplete(goalIndex); } }
    public int target { get { return profile.targetScore; } }
    public GoalID id { get { return profile.id; } }
    /// <summary>
    /// With target 10 and 4 points gained this gives 4; once complete it gives 10, even if the
    /// count went past it, such as 12.
    /// </summary>
    public int progress { get { return isComplete ? target : gainedProgressPoint; } }
    public Sprite goalSprite { get { return profile.goalSprite; } }

    int gainedProgressPoint;
    /// <summary>
    /// Adds to the in-memory count and reports completion when the count reaches the target; every
    /// later call while at or above the target reports again and returns true.
    /// </summary>
    public bool AddProgress_ReturnTrueIfComplete(int gained)
    {
        gainedProgressPoint += gained;
        // With target 5, a count of 3 plus a gain of 2 reaches 5, so the goal is reported and true
        // is returned.
        if (gainedProgressPoint >= profile.targetScore)
        {
            PDATA.Goal_ReportComplete(goalIndex);
            return true;
        }
        return false;
    }

    public string description
    {
        get
        {
            // Each case inserts the target into fixed wording for its ID; IDs with no case fall
            // through to the default.
            switch (id)
            {
                case GoalID.FIREFLY_COLLECT:
                    return string.Format("Collect {0} Coins", target);
                case GoalID.FIREFLY_COLLECT_MAGNET:
                    return string.Format("Collect {0} Coins with Magnet", target);

                case GoalID.BREAK_ANY:
                    return string.Format("Break {0} Blocks", target);
                case GoalID.BREAK_SPIKE:
                    return string.Format("Break {0} Spikes", target);
                case GoalID.BREAK_SPITTER:
                    return string.Format("Break {0} Poison Spitters", target);

                case GoalID.KILL_ANY:
                    return string.Format("Kill {0} Enemies", target);
                case GoalID.KILL_GUARD:
                    return string.Format("Kill {0} Guards", target);
                case GoalID.KILL_DOG:
                    return string.Format("Kill {0} Dogs", target);
                case GoalID.KILL_SPIDER:
                    return string.Format("Kill {0} Spiders", target);
                case GoalID.KILL_PORCUPINE:
                    return string.Format("Kill {0} Porcupines", target);
                case GoalID.KILL_NURSE:
                    return string.Format("Kill {0} Nurses", target);

                case GoalID.KILL_USING_BOMB:
                    return string.Format("Kill {0} Enemies using Bombs", target);
                case GoalID.KILL_USING_FIRELANDING:
                    return string.Format("Kill {0} Enemies using Firelanding", target);
                case GoalID.KILL_USING_LIGHTNING:
                    return string.Format("Kill {0} Enemies using Lighting", target);
                case GoalID.KILL_USING_HAYCART:
                    return string.Format("Kill {0} Enemies using Medicine Trolley", target);
                
                case GoalID.TRICK_KILL_WHILE_FALLING:
                    return string.Format("Kill {0} Enemies while falling through air", target);
                case GoalID.TRICK_KILL_FALLING_ENEMY:
                    return string.Format("Kill {0} Enemies from below", target);
                case GoalID.TRICK_SANDRUN:
                    return string.Format("Run over sand {0} times", target);
                case GoalID.TRICK_2ENEMY_1BOMB:
                    // The 2 is fixed wording; the target counts how many times the feat is done.
                    return string.Format("Kill 2 enemies with a bomb {0} times", target);
                case GoalID.TRICK_PORCUPINE_FROM_ABOVE:
                    return string.Format("Kill {0} Porcupines from above", target);
                case GoalID.TRICK_SPIKE_FROM_ABOVE:
                    return string.Format("Break {0} Spikes from above", target);
                case GoalID.TRICK_HIT_BACK_POISON:
                    return string.Format("Hitback {0} Poison cannister from spitter", target);

                case GoalID.COMBO_2X:
                    return string.Format("Perform 2x Combo {0} times", target);
                case GoalID.COMBO_3X:
                    return string.Format("Perform 3x Combo {0} times", target);
                
                case GoalID.LEVEL_REACH:
                    // Here the target is the level number to reach, not a count.
                    return string.Format("Reach Level {0}", target);
                
                case GoalID.LEVEL_ALL_ENEMYKILL:
                    return string.Format("Kill all enemies in a level {0} times", target);
                case GoalID.LEVEL_NO_ENEMYKILL:
                    return string.Format("Kill no enemies in a level {0} times", target);
                case GoalID.LEVEL_ALL_FIREFLY:
                    return string.Format("Get all coins in a level {0} times", target);
                case GoalID.LEVEL_NO_FIREFLY:
                    return string.Format("Touch no coins in a level {0} times", target);

                case GoalID.USE_SHIELD:
                    return string.Format("Deflect {0} hits with a shield", target);
                case GoalID.USE_BOOT:
                    return string.Format("Jump on {0} spiky things with boots", target);
                case GoalID.USE_CASINO:
                    return string.Format("Use casino {0} times" , target);
                case GoalID.USE_FIREFLY2X_AD:
                    return string.Format("Double your coins {0} times after death", target);
                case GoalID.USE_REVIVE:
                    return string.Format("Revive yourself {0} times", target);
                
                case GoalID.UPGRADE_MAGNET:
                    return string.Format("Upgrade your magnet {0} times", target);
                
                // Returned for any GoalID without a case, so new IDs need an entry here to show
                // real text.
                default:
                    return "Undefined Goal Error!";
            }
        }
    }

}
