using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the panels that slide or fade in and out. Starts hidden; a hidden panel's object is
/// inactive. Transitions run in unscaled time, since menus stop time; run them on another
/// behaviour. A newer transition takes over from the current point and the older one ends without
/// its callback.
/// </summary>
public class TransitionInOutScript : MonoBehaviour {

    public bool isEnabled { get; private set; }

    float shown;
    bool initialized;
    int transitionCount;

    protected virtual void Awake() { EnsureInit(); }

    void EnsureInit() {
        if (initialized) { return; }
        initialized = true;
        OnInit();
        Apply(0f);
        gameObject.SetActive(false);
    }

    /// <summary>Reads the shown state from the scene; runs once before the first transition.</summary>
    public virtual void OnInit() { }

    /// <summary>Draws the panel, 0 hidden to 1 shown.</summary>
    protected virtual void Apply(float shown) { }

    public IEnumerator TransitionCO(bool enable, float time, float iniDelay = 0, Action onComplete = null) {
        EnsureInit();
        isEnabled = enable;
        int id = ++transitionCount;
        if (iniDelay > 0) {
            yield return new WaitForSecondsRealtime(iniDelay);
            if (id != transitionCount) { yield break; }
        }
        if (enable) { gameObject.SetActive(true); }
        float target = enable ? 1f : 0f;
        while (shown != target) {
            shown = time <= 0 ? target : Mathf.MoveTowards(shown, target, Time.unscaledDeltaTime / time);
            Apply(shown);
            if (shown == target) { break; }
            yield return null;
            if (id != transitionCount) { yield break; }
        }
        if (!enable) { gameObject.SetActive(false); }
        if (onComplete != null) { onComplete(); }
    }

    public void TransitionDo(MonoBehaviour mono, bool enable, float time = 0.4f) {
        mono.StartCoroutine(TransitionCO(enable, time));
    }
}
