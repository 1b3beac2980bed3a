/*
 * Shows and hides one notice panel through static calls. Show records the options, switches the
 * notice objects on and can start a real-time auto close. The back button, the cancel button and
 * every configured EventTrigger click all lead to CloseNotification. State is either static or
 * held on the component that woke last, so Show and AddListenerOnReset need an Awake to have run
 * first. Closing runs the caller's callback first, then the reset listeners if the notice was
 * shown with willReset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

namespace Fenrinex.IAP.Notifications
{
    public class NotificationBangla : MonoBehaviour
    {
        /// <summary>
        /// Each Awake sets this, so the component that woke last receives every static call.
        /// </summary>
        private static NotificationBangla instance = null;
        [SerializeField] private Button backBtn, cancelBtn;
        [SerializeField] private Text messageText;
        [SerializeField] private GameObject[] notificationObjects;

        /// <summary>
        /// Show sets this per notice, and CloseNotification reads it to decide whether the reset
        /// listeners run.
        /// </summary>
        private bool willReset;

        /// <summary>
        /// Kept after closing and replaced by the next Show; passing null there clears it.
        /// </summary>
        private static Action onOkOrCancel;

        [Multiline]
        [SerializeField] string firstTimeInShopMsg, firstTimeInSaveMeUI;


        [SerializeField] EventTrigger[] triggers;

        /// <summary>
        /// These run in order on a close that follows Show with willReset true. Awake starts a new
        /// list, so any listeners added before that Awake are dropped.
        /// </summary>
        List<Action> OnCloseNotificationListeners = new List<Action>();

        private void Awake()
        {
            instance = this;
            onOkOrCancel = null;
            OnCloseNotificationListeners = new List<Action>();
            // The notice starts hidden and opened is false to match, so an early close call does
            // nothing.
            notificationObjects.SetActiveIAP(false);
            opened = false;
            // Adds a pointer-click entry to every listed trigger, so a click on any of those
            // objects closes the notice.
            for (int i = 0; i < triggers.Length; i++)
            {
                EventTrigger.Entry triggerEntry = new EventTrigger.Entry();
                triggerEntry.eventID = EventTriggerType.PointerClick;

                triggerEntry.callback.AddListener((clickData) =>
                {
                    CloseNotification();
                });
                triggers[i].triggers.Add(triggerEntry);
            }
        }

        private void Start()
        {
            // Clearing first leaves each button with only the close handler, even if listeners
            // were set in the scene.
            backBtn.onClick.RemoveAllListeners();
            backBtn.onClick.AddListener(() =>
            {

                CloseNotification();
            });
            cancelBtn.onClick.RemoveAllListeners();
            cancelBtn.onClick.AddListener(() =>
            {

                CloseNotification();
            });

        }

        /// <summary>
        /// Shared by all components; CloseNotification does its work at most once per Show because
        /// of this flag.
        /// </summary>
        private static bool opened = false;
        /// <summary>
        /// delayAmount is in seconds and is used only when willAutoClose is true.
        /// </summary>
        public static void Show(bool willReset, Action OnOkOrCancel = null, bool willAutoClose = false, float delayAmount = 5f)
        {
            instance.willReset = willReset;
            opened = true;
            // A new notice cancels the auto close of the one it replaces.
            instance.StopAllCoroutines();
            instance.notificationObjects.SetActiveIAP(true);
            onOkOrCancel = OnOkOrCancel;

            if (willAutoClose)
            {
                // Uses real time, so the auto close still fires while Time.timeScale is zero. A
                // manual close does not cancel the coroutine: the opened check makes its later call
                // a no-op, and the next notice cancels it.
                instance.StartCoroutine(instance.Delay(delayAmount, () =>
                {
                    CloseNotification();
                }));
            }

        }

        IEnumerator Delay(float amount, Action OnComplete)
        {
            yield return new WaitForSecondsRealtime(amount);
            OnComplete();
        }

        /// <summary>
        /// Closes the notice, which runs its callbacks if it was open, and leaves it marked closed.
        /// </summary>
        void ResetScript()
        {
            CloseNotification();
            opened = false;
        }

        internal static void ResetAll()
        {
            // By default FindObjectsOfType returns only active components. Each one's ResetScript
            // closes through the shared static state.
            var scripts = FindObjectsOfType<NotificationBangla>();
            for (int i = 0; i < scripts.Length; i++)
            {
                scripts[i].ResetScript();
            }
        }

        internal static void AddListenerOnReset(Action ac)
        {
            // Recreates the list if it is null, then adds the listener to the current instance's
            // list.
            if (instance.OnCloseNotificationListeners == null)
            {
                instance.OnCloseNotificationListeners = new List<Action>();
            }
            instance.OnCloseNotificationListeners.Add(ac);
        }

        /// <summary>
        /// Does nothing unless opened, so only the first call after a Show has an effect. The steps
        /// run in this order: hide the objects, run the Show callback, then run the reset
        /// listeners, skipping any that are null.
        /// </summary>
        static void CloseNotification()
        {
            if (opened)
            {
                opened = false;
                instance.notificationObjects.SetActiveIAP(false);
                if (onOkOrCancel != null)
                    onOkOrCancel();
                if (instance.willReset)
                {
                    for (int i = 0; i < instance.OnCloseNotificationListeners.Count; i++)
                    {
                        if (instance.OnCloseNotificationListeners[i] != null)
                            instance.OnCloseNotificationListeners[i]();
                    }
                }
            }

        }
    }
}
