/*
 * Restarts the current level: it counts and reports the retry and applies the given time scale. It
 * then runs cleanup listeners, resets the camera follower and the level, and finally runs reset
 * listeners.
 */
using TelnoDex;
using System;
using UnityEngine;

public class ResetManager : MonoBehaviour
{
    public event Action onGameSceneCleanUp;
    public event Action onGameSceneReset;
    /// <summary>
    /// Static, so the count keeps growing across retries for the whole session.
    /// </summary>
    static int retryCount = 0;
    public void ResetGame(float timeScale = 1f)
    {
        retryCount ++;
        CyneDorAnalyticsHandler.ReportRetryAttempt(retryCount, LevelManager.instance.currentLevelNumber);
        Time.timeScale = timeScale;
        if (onGameSceneCleanUp != null)
        {
            onGameSceneCleanUp();
        }
        ReferenceHub.instance.DampedFollowerOnCam.OnReset();
        LevelManager.instance.OnReset();
        if (onGameSceneReset != null)
        {
            onGameSceneReset();
        }
    }
}
