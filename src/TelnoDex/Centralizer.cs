using System;
using System.Collections;
using UnityEngine;

namespace TelnoDex {
    /// <summary>Runs actions later on one runner of its own that stays active across scene loads, so an act
    /// always runs, also when the behaviour that asked for it has been hidden meanwhile, and by default waits in
    /// real time, so it also runs while a screen has stopped time.</summary>
    public static class Centralizer {
        class Runner : MonoBehaviour { }
        static Runner runner;

        public static Coroutine Add_DelayedMonoAct(MonoBehaviour mono, Action act, float delay, bool realtime = true) {
            if (!runner) {
                runner = new GameObject("Centralizer").AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
            }
            return runner.StartCoroutine(DelayedAct(act, delay, realtime));
        }

        static IEnumerator DelayedAct(Action act, float delay, bool realtime) {
            if (realtime) {
                yield return new WaitForSecondsRealtime(delay);
            } else {
                yield return new WaitForSeconds(delay);
            }
            act();
        }
    }
}
