/*
 * Keeps a flier's visibility in step with a supplied condition: hero-state and menu-state events
 * call OnChange, which evaluates the condition and, on a mismatch, runs the flier's transition
 * coroutine on the host behaviour passed to Init. OnChange does nothing until Init supplies a
 * condition.
 */
using System;
using UnityEngine;


public class FlierController : MonoBehaviour
{
    [SerializeField]
    TransitionInOutScript selfFlier;

    private Func<bool> enableCondition;
    private MonoBehaviour mono;

    public bool log = false;
    /// <summary>
    /// Prevents double subscription, since both Awake and Init call EnsureSubscription.
    /// </summary>
    private bool hasSubscribed = false;

    private Action onEnableFlier = null;

    private void Awake()
    {
        if (selfFlier == null)
        {
            selfFlier = GetComponent<TransitionInOutScript>();
        }
        EnsureSubscription();
    }

    void OnDestroy()
    {
        EnsureUnsubscription();
    }

    void EnsureSubscription()
    {
        if (hasSubscribed)
        { return; }

        PlayerManager.onHeroStateChanged += OnChange;
        FlierManager.onMenuStateChanged += OnChange;

        hasSubscribed = true;
    }

    void EnsureUnsubscription()
    {
        if (!hasSubscribed)
        { return; }

        PlayerManager.onHeroStateChanged -= OnChange;
        FlierManager.onMenuStateChanged -= OnChange;

        hasSubscribed = false;
    }

    public void Init(Func<bool> enableCondition, MonoBehaviour mono, Action onEnableFlier = null)
    {
        this.enableCondition = enableCondition;
        this.onEnableFlier = onEnableFlier;

        this.mono = mono;

        EnsureSubscription();
    }

    public void DeInit()
    {
        EnsureUnsubscription();
    }

    public void OnChange()
    {
        // Events can arrive before Init runs, so with no condition set they are ignored.
        if (enableCondition == null)
        return;
            
        var enabled = enableCondition();
        if (enabled != selfFlier.isEnabled)
        {
            ForceSetState(enabled);
        }
    }

    Coroutine lastEffort;

    public void ForceSetState(bool enabled, float iniDelay = 0, Action onTransitionComplete = null)
    {
        if (enabled != selfFlier.isEnabled)
        {
            if (enabled)
            {
                onEnableFlier?.Invoke();
            }

            // Stops the previous transition so it does not keep running alongside the new one.
            if (lastEffort != null)
            {
                mono.StopCoroutine(lastEffort);
            }

            lastEffort = mono.StartCoroutine(selfFlier.TransitionCO(enabled, 0.4f, iniDelay, OnTransitionComplete));
            void OnTransitionComplete()
            {
                onTransitionComplete?.Invoke();
                
                // Re-checks the condition in case it changed while the transition was running.
                OnChange();//recheck update state
            }
        }
    }
}
