/*
 * Tracks progress toward the current goal set, whose index comes from persisted data. Init stores
 * the singleton, builds one GoalTrack per goal of the current set, and rebuilds them on every
 * scene reset. ReportProgress feeds gains into the first matching unfinished track, fires
 * onTrackProgress and shows a notification on completion. OnClaim pays the set's firefly reward,
 * advances the stored index and rebuilds tracking.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoalManager : MonoBehaviour {

	public const int GOAL_SET_MAX_COUNT = 13;
    public const int GOALS_PER_SET = 3;

    private static GoalManager instance;

    public delegate void GoalProgressUpdate(GoalTrack track, bool completion);
    public event GoalProgressUpdate onTrackProgress;

    public List<GoalSetProfile> setProfiles;

    private List<GoalTrack> trackedGoals = new List<GoalTrack>();

    private void Awake() {
    }

    /// <summary>
    /// The static helpers read instance, which stays null until Init runs; until then this reports
    /// false.
    /// </summary>
    public static bool IsGoalTrackingActiveFor(GoalID gid) {
        if(instance == null) { return false; }
        foreach (var g in instance.trackedGoals) {
            if (g.isComplete) { continue; }
            if (g.id == gid) { return true; }
        }
        return false;
    }
    
    //-----------------------------------------

    public void Init() {
        instance = this;

        RefreshTracking();

        ReferenceHub.instance.resetManager.onGameSceneReset += RefreshTracking;
    }

    void RefreshTracking() {

        trackedGoals.Clear();

        // Once all sets are done the list stays empty, so no goal is reported as active.
        if(allGoalSetDone) { return; }

        for (int i = 0; i < currentGoalSetProfile.goals.Count; i++) {
            trackedGoals.Add(new GoalTrack(currentGoalSetProfile.goals[i], i));
        }
    }

    public static bool allGoalSetDone {
        // With GOAL_SET_MAX_COUNT at 13, index 12 is the last playable set and 13 means done, so
        // setProfiles needs entries for indices 0 through 12.
        get { return (instance == null ? true : instance.currentGoalIndex >= GOAL_SET_MAX_COUNT); }
    }

    public GoalSetProfile currentGoalSetProfile {
        get { return allGoalSetDone ? null : setProfiles[currentGoalIndex]; }
    }
    private int currentGoalIndex {
        get { return PDATA.GoalSet_GetCurentIndex(); }
    }
    public GoalTrack GetGoalTrackingData(int goalIndex) {
        return trackedGoals[goalIndex];
    }
        
    //-----------------------------------------

    public static bool IsReadyToReward() {
        return PDATA.GoalSet_ReadyToReward();
    }

    public void OnClaim() {
        if (!IsReadyToReward()) { Debug.LogError("Goal reward claim attempt when reward is not ready!"); return; }

        // The reward is read from the current profile before MoveToNext advances the index;
        // tracking is then rebuilt for the new set.
        PlayerManager.AddRemoveFireFlies(currentGoalSetProfile.fireflyReward);
        PDATA.GoalSet_MoveToNext();
        RefreshTracking();
    }

    public static void ReportProgress(GoalID gid, int gain) {
        // Because of the break, only the first unfinished track with a matching id receives the
        // gain; once it completes it is skipped, and a later track with the same id would receive
        // gains.
        foreach (var track in instance.trackedGoals) {
            if(track.isComplete) { continue; }
            if (track.id == gid) {
                var completeNow = track.AddProgress_ReturnTrueIfComplete(gain);
                
                if (instance.onTrackProgress != null) { instance.onTrackProgress(track, completeNow); }

                if( completeNow ) { NotifierController.ShowNotification("Challenge Completed!", track.description, 2f); }

                break;
            }
        }
    }
}
