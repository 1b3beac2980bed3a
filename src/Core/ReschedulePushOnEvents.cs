using UnityEngine;

/// <summary>Schedules the daily push again when the game goes to the background or quits.</summary>
public class ReschedulePushOnEvents : MonoBehaviour {
    void OnApplicationPause(bool paused) {
        if (paused) { PushManager.instance.SchedulePush(); }
    }

    void OnApplicationQuit() {
        PushManager.instance.SchedulePush();
    }
}
