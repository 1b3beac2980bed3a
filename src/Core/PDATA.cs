using FishSpace;

/// <summary>
/// The player's saved progress, kept in PlayerPrefs: selected and unlocked heroes, power-up
/// levels, and the goal sets.
/// </summary>
public static class PDATA {

    static readonly HardData<int> selectedHero = new HardData<int>("PDATA_SELECTED_HERO", 0);
    static readonly HardData<int> goalSetIndex = new HardData<int>("PDATA_GOALSET_INDEX", 0);

    public static MadHeroID currentlySelectedHero {
        get { return (MadHeroID)selectedHero.value; }
        set { selectedHero.value = (int)value; }
    }

    public static bool IsUnlocked(MadHeroID id) {
        // The default hero is always unlocked.
        return id == default(MadHeroID) || Unlocked(id).value;
    }

    public static void UnlockNow(MadHeroID id) { Unlocked(id).value = true; }

    static HardData<bool> Unlocked(MadHeroID id) { return new HardData<bool>("PDATA_HERO_UNLOCKED_" + id, false); }

    public static int GetPowerUpLevel(PowerUpType type) { return new HardData<int>("PDATA_POWERUP_LEVEL_" + type, 1).value; }

    public static int GoalSet_GetCurentIndex() { return goalSetIndex.value; }

    /// <summary>Completion is kept per set, so the next set starts with no goal complete.</summary>
    public static void GoalSet_MoveToNext() { goalSetIndex.value++; }

    public static bool GoalSet_ReadyToReward() {
        for (int i = 0; i < GoalManager.GOALS_PER_SET; i++) {
            if (!Goal_IsComplete(i)) { return false; }
        }
        return true;
    }

    public static bool Goal_IsComplete(int goalIndex) { return GoalComplete(goalIndex).value; }

    public static void Goal_ReportComplete(int goalIndex) { GoalComplete(goalIndex).value = true; }

    static HardData<bool> GoalComplete(int goalIndex) {
        return new HardData<bool>("PDATA_GOAL_COMPLETE_" + goalSetIndex.value + "_" + goalIndex, false);
    }
}
