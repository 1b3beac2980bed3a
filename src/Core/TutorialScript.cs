using System;
using UnityEngine;

/// <summary>
/// The tutorial's hooks. The tutorial itself is not part of these scripts, so it never runs.
/// </summary>
public class TutorialScript : MonoBehaviour {
    public static bool isTutorialRunning = false;
    public static TutorialScript instance;

    public event Action onTutorialIsOver;

    void Awake() { instance = this; }
}
