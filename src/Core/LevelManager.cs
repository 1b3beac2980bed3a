using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The level being played: its number, its assets, kick-off, and the end of each load (at start
/// and after each reset).
/// </summary>
public class LevelManager : MonoBehaviour {

    public static LevelManager instance;

    public event Action onKickOff;
    public event Action loadingFinished;

    public int currentLevelNumber { get; private set; }

    public LevelAssets assets { get { return ReferenceHub.instance.levelAssets; } }

    void Awake() {
        instance = this;
        currentLevelNumber = 1;
    }

    void Start() {
        StartCoroutine(LoadLevel());
    }

    public void OnReset() {
        StopAllCoroutines();
        StartCoroutine(LoadLevel());
    }

    /// <summary>The level is built during the frame; listeners hear of it on the next.</summary>
    IEnumerator LoadLevel() {
        currentLevelNumber = 1;
        yield return null;
        if (loadingFinished != null) { loadingFinished(); }
    }

    public static void ReportKickOffeEvent(IAttacker attacker) {
        if (instance != null && instance.onKickOff != null) { instance.onKickOff(); }
    }
}
