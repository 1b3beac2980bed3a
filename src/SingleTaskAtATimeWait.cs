using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one action after a wait in real time; a call made while a wait runs is dropped.
/// </summary>
public class SingleTaskAtATimeWait : MonoBehaviour {

    static SingleTaskAtATimeWait runner;
    bool waiting;

    public static void WaitRealtime(float seconds, Action act) {
        if (runner == null) {
            runner = new GameObject("SingleTaskAtATimeWait").AddComponent<SingleTaskAtATimeWait>();
            DontDestroyOnLoad(runner.gameObject);
        }
        if (runner.waiting) {
            return;
        }
        runner.waiting = true;
        runner.StartCoroutine(runner.Wait(seconds, act));
    }

    IEnumerator Wait(float seconds, Action act) {
        yield return new WaitForSecondsRealtime(seconds);
        waiting = false;
        act?.Invoke();
    }
}
