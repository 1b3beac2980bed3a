using System;
using System.Collections;
using UnityEngine;

namespace TelnoDex {
    /// <summary>Runs actions later on a behaviour's coroutines.</summary>
    public static class Centralizer {
        public static Coroutine Add_DelayedMonoAct(MonoBehaviour mono, Action act, float delay, bool realtime = false) {
            return mono.StartCoroutine(DelayedAct(act, delay, realtime));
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
