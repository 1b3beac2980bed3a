/*
 * Runs the OTP countdown for a GP purchase and shows it as mm:ss in timerText. StartExecution
 * starts one CountDownAndUpdateTextUI coroutine, which fires BlinkEffect once below 30 seconds. At
 * zero it sets IsTimesUp and starts Wait. Wait holds until OTP_ViewControl marks
 * IsTimesUpNotificationValid, then ends the flow with a times-up notice or a plain completion
 * signal. ResetScript, run by ResetAll or a Notification reset, clears the flags and stops every
 * coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Fenrinex.IAP.Notifications;

namespace Fenrinex.IAP.Bangladesh.GP
{
    internal class TimerControl : MonoBehaviour
    {
        [SerializeField]
        private GameObject OTP_View;

        [SerializeField]
        private float countDownTimeInSeconds = 180f;
        [SerializeField]
        private Text timerText;

        private static TimerControl instance;
        /// <summary>
        /// Set only when a countdown reaches zero, and cleared only in Awake and ResetScript.
        /// </summary>
        internal static bool IsTimesUp { private set; get; }

        internal static bool IsTimesUpNotificationValid { set; get; }

        Color originalColor;
        private bool hasBlinkEffectActivated;
        /// <summary>
        /// Set by StartExecution and cleared only by ResetScript, so it stays true even after the
        /// countdown and times-up handling have finished.
        /// </summary>
        private bool purchaseInProcess;

        private void Awake()
        {
            instance = this;
            // Stores the label's starting color for BlinkEffect and each new countdown.
            instance.originalColor = instance.timerText.color;
            IsTimesUp = false;
            IsTimesUpNotificationValid = false;
        }

        private void Start()
        {
            // A reset from Notification clears the timer the same way ResetAll does.
            Notification.AddListenerOnReset(() => { ResetScript(); });
        }

        /// <summary>
        /// One countdown per purchase; it stays blocked until ResetAll or a reset notice clears
        /// purchaseInProcess.
        /// </summary>
        public static void StartExecution()
        {
            if (instance.purchaseInProcess)
            {
                return;
            }

            instance.timerText.color = instance.originalColor;
            // Stops any leftover blink or wait coroutine before the new countdown starts.
            instance.ResetEverything();

            instance.purchaseInProcess = true;

            instance.StartCoroutine(instance.CountDownAndUpdateTextUI(() => {
                Debug.Log("count down completed, now reset everything");
                // Stops the blink coroutine, so the label keeps whatever color it had at that
                // moment.
                instance.ResetEverything();

                Debug.Log("count down completed, now lets wait for flags");

                // Wait is started after the StopAllCoroutines above, so that call does not stop
                // it.
                instance.StartCoroutine(instance.Wait(() => {
                    Debug.Log("after wait lets reset");
                    // Stops Wait itself, which is finishing anyway, before the outcome is
                    // reported.
                    instance.ResetEverything();

                    Debug.Log("after wait as the flags matches so show notifications");
                    // The notice appears only while the OTP view is active; otherwise completion
                    // is signalled with an empty message.
                    if (instance.OTP_View.activeInHierarchy)
                    {
                        Notification.Show("Times up! Try Again.", true, () =>
                        {
                            BangladeshIAPSystem.SignalCompletion(false, "OTP_Times_Up", false);
                        }, true, 4f);
                    }
                    else
                    {
                        BangladeshIAPSystem.SignalCompletion(false, string.Empty, false);
                    }
                }));
            },
            //when time reaches thirty seconds taget
            () =>
            {
                instance.StartCoroutine(instance.BlinkEffect());
            }));
        }

        private IEnumerator Wait(Action OnComplete)
        {
            while (true)
            {
                // Exits when time is up and OTP_ViewControl allows the notice, or when the
                // purchase is no longer in process; only the first case reaches OnComplete.
                if ((IsTimesUp && IsTimesUpNotificationValid) || !purchaseInProcess)
                {
                    Debug.Log("flags match, wait over!");
                    break;
                }
                yield return null;
            }
            Debug.Log("wait routine is about to be completed. is purchase in process? "+purchaseInProcess);
            if (purchaseInProcess)
            {
                Debug.Log("purchase in process so we will fire wait routine completion callback.");
                OnComplete.Invoke();
            }
            Debug.Log("wait routine finally completed");
        }

        private IEnumerator CountDownAndUpdateTextUI(Action OnComplete, Action OnNearTimeToZero)
        {
            float timeremaining = this.countDownTimeInSeconds;
            // Steps once per frame using unscaledDeltaTime, so Time.timeScale does not slow it.
            // The text shows truncated whole seconds: 75.8 s left becomes 75 and "01:15".
            while (timeremaining >= 0)
            {
                //u need seconds count you have to do this.
                this.timerText.text = FormatSecondsForTextUI((int)(timeremaining));
                timeremaining -= Time.unscaledDeltaTime;

                // hasBlinkEffectActivated allows one call below 30 seconds. It is cleared only in
                // ResetScript, so the next countdown after a reset blinks again.
                if (timeremaining < 30f && !hasBlinkEffectActivated)
                {
                    hasBlinkEffectActivated = true;

                    Debug.Log("will fire on time near zero");
                    OnNearTimeToZero.Invoke();
                }
                yield return null; // Wait one frame.
            }
            IsTimesUp = true;
            this.timerText.text = "00:00";
            
            Debug.Log("will fire on complete");
            OnComplete.Invoke();
        }

        private IEnumerator BlinkEffect()
        {
            float time = 30f;
            while (time >= 0 && !IsTimesUp)
            {
                time -= Time.unscaledDeltaTime;
                // Counts half seconds from the blink start. At 29.7 s, 59 is odd and the label is
                // red; at 29.3 s, 58 is even and it returns to originalColor. The label alternates
                // every half second until time is up.
                int halfSecondSteps = (int)(time / 0.5);

                instance.timerText.color = (halfSecondSteps % 2 == 1) ? Color.red : instance.originalColor;

                yield return null;
            }
        }

        private string FormatSecondsForTextUI(int seconds)
        {
            // Splits whole seconds into minutes and seconds, each padded to two digits: 180 gives
            // "03:00" and 59 gives "00:59".
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        private void ResetEverything()
        {
            StopAllCoroutines();
        }

        private void ResetScript()
        {
            purchaseInProcess = false;
            hasBlinkEffectActivated = false;
            IsTimesUp = false;

            ResetEverything();
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
