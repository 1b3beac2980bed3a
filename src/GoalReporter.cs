/*
 * Turns gameplay events into goal progress, each event adding 1 to one or more GoalIDs; every
 * report except ReportGoalNow is dropped while the tutorial runs.
 */
using UnityEngine;

public static class GoalReporter {

    private static void ReportProgress(GoalID gid, int gain) {
        if(TutorialScript.isTutorialRunning) { return; }
        GoalManager.ReportProgress(gid, gain);
    }

    public static void ReportFireflyCollect(bool magnetized) {
        ReportProgress(GoalID.FIREFLY_COLLECT, 1);
        // A magnetized pickup counts toward both the plain firefly goal and the magnet firefly
        // goal.
        if(magnetized) {
            ReportProgress(GoalID.FIREFLY_COLLECT_MAGNET, 1);
        }
    }

    public static void ReportBlockBreak(BlockType bt) {
        // Clay and sand both count as BREAK_ANY; block types not listed here report nothing.
        switch (bt) {
            case BlockType.CLAY:
                ReportProgress(GoalID.BREAK_ANY, 1);
                break;
            case BlockType.SAND:
                ReportProgress(GoalID.BREAK_ANY, 1);
                break;
            case BlockType.SPIKE:
                ReportProgress(GoalID.BREAK_SPIKE, 1);
                break;
            case BlockType.SPITTER:
                ReportProgress(GoalID.BREAK_SPITTER, 1);
                break;
        }
    }

    public static void ReportEnemyDeath(EnemyType et, Dir dir) {
        // Every enemy death counts toward KILL_ANY before its type-specific goal, so one kill
        // advances two goals, or three for a porcupine killed with Dir.DOWN.
        ReportProgress(GoalID.KILL_ANY, 1);
        switch (et) {
            case EnemyType.GUARD:
                ReportProgress(GoalID.KILL_GUARD, 1);
                break;
            case EnemyType.DOG:
                ReportProgress(GoalID.KILL_DOG, 1);
                break;
            case EnemyType.SPIDER:
                ReportProgress(GoalID.KILL_SPIDER, 1);
                break;
            case EnemyType.PORCUPINE:
                ReportProgress(GoalID.KILL_PORCUPINE, 1);
                if(dir == Dir.DOWN) {
                    ReportProgress(GoalID.TRICK_PORCUPINE_FROM_ABOVE, 1);
                }
                break;
            case EnemyType.NURSE:
                ReportProgress(GoalID.KILL_NURSE, 1);
                break;
        }
    }

    public static void ReportCombo(int comboSize) {
        // Only combos of exactly 2 or 3 are reported; a combo of 4 reports nothing.
        if (comboSize == 2) {
            ReportProgress(GoalID.COMBO_2X, 1);
        } else if (comboSize == 3) {
            ReportProgress(GoalID.COMBO_3X, 1);
        }
    }

    /// <summary>
    /// Calls GoalManager directly, so unlike the other reports it also counts during the tutorial.
    /// </summary>
    public static void ReportGoalNow(GoalID gid) {
        GoalManager.ReportProgress(gid, 1);
    }
}
