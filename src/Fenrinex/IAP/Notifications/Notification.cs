/*
 * Drives one modal notice panel through static calls. Show writes the message, activates the panel
 * objects, keeps one close callback and can start a realtime auto-close timer. The back button,
 * the cancel button and every configured click trigger all lead to CloseNotification. That method
 * hides the panel, runs the reset listeners when the notice was shown with willReset, then calls
 * the stored callback. The static opened flag makes closing happen only once, so a callback runs
 * at most once per Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenrinex.IAP.Notifications
{
    class Notification : MonoBehaviour
    {
        [SerializeField]
        private Button backBtn;
        [SerializeField]
        private Button cancelBtn;

        [SerializeField]
        private Text messageText;

        [SerializeField]
        private GameObject[] notificationObjects;

        private bool willReset;
        private List<Action> OnCloseNotificationListeners = new List<Action>();
        /// <summary>
        /// Static and single, so showing a new notice replaces the earlier callback, which then
        /// never runs.
        /// </summary>
        private static Action onOkOrCancel;

        private static bool opened;
        /// <summary>
        /// Holds the last instance to run Awake, and every static method acts on it; Show before
        /// any Awake throws.
        /// </summary>
        private static Notification instance = null;
        [SerializeField]
        private EventTrigger[] triggers;

        private void Awake()
        {
            instance = this;
            onOkOrCancel = null;
            OnCloseNotificationListeners = new List<Action>();
            this.notificationObjects.SetActiveIAP(false);
            opened = false;
            if(this.triggers != null)
            {
                for (int i = 0; i < this.triggers.Length; i++)
                {
                    // A click on any of these triggers closes the notice the same way the buttons
                    // do.
                    var triggerEntry = new EventTrigger.Entry();
                    triggerEntry.eventID = EventTriggerType.PointerClick;
                    triggerEntry.callback.AddListener((clickData) =>
                    {
                        CloseNotification();
                    });

                    this.triggers[i].triggers.Add(triggerEntry);
                }
            }
        }

        void Start()
        {
            // RemoveAllListeners drops any listeners set in the Inspector, leaving closing as each
            // button's only action.
            this.backBtn.onClick.RemoveAllListeners();
            this.backBtn.onClick.AddListener(() =>
            {
                CloseNotification();
            });

            this.cancelBtn.onClick.RemoveAllListeners();
            this.cancelBtn.onClick.AddListener(() =>
            {
                CloseNotification();
            });
        }

        #region public

        internal static void Show(string message, bool willReset, Action OnOkOrCancel = null, bool willAutoClose = false, float delayAmount = 5.0f)
        {
            opened = true;
            // A new notice cancels the auto-close of the one it replaces.
            instance.StopAllCoroutines();
            instance.willReset = willReset;
            instance.messageText.text = message;
            instance.notificationObjects.SetActiveIAP(true);
            onOkOrCancel = OnOkOrCancel;

            if (willAutoClose)
            {
                instance.StartCoroutine(instance.Delay(delayAmount, () => { CloseNotification(); }));
            }
        }

        private IEnumerator Delay(float amount, Action OnComplete)
        {
            yield return new WaitForSecondsRealtime(amount);
            OnComplete();
        }

        /// <summary>
        /// Closing first means a pending callback still fires if the notice is open; only then is
        /// the callback cleared.
        /// </summary>
        private void ResetScript()
        {
            CloseNotification();
            onOkOrCancel = null;
            opened = false;
        }

        internal static void ResetAll()
        {
            // Every Notification found in the scene resets, but each closes through the shared
            // static instance.
            Notification[] notifications = GameObject.FindObjectsOfType<Notification>();
            for (int i = 0; i < notifications.Length; i++)
            {
                notifications[i].ResetScript();
            }
        }

        /// <summary>
        /// These run in insertion order, and only when a notice shown with willReset closes. They
        /// are never removed.
        /// </summary>
        internal static void AddListenerOnReset(Action ac)
        {
            if (instance.OnCloseNotificationListeners == null)
            {
                instance.OnCloseNotificationListeners = new List<Action>();
            }
            instance.OnCloseNotificationListeners.Add(ac);
        }

        #endregion

        #region private
        private static void CloseNotification()
        {
            // This guard stops the buttons, the triggers and the timer from closing the same
            // notice twice.
            if (opened)
            {
                opened = false;
                instance.notificationObjects.SetActiveIAP(false);
                if (instance.willReset)
                {
                    for (int i = 0; i < instance.OnCloseNotificationListeners.Count; i++)
                    {
                        if (instance.OnCloseNotificationListeners[i] != null)
                        {
                            instance.OnCloseNotificationListeners[i]();
                        }
                    }
                }
                // The callback runs after the panel is hidden and opened is cleared, so if it
                // calls Show, a new notice opens.
                if(onOkOrCancel != null)
                {
                    onOkOrCancel.Invoke();
                }
            }
        }
        #endregion
    }
}
