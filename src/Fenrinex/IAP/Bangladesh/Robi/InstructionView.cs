/*
 * Shows SMS instructions to a user whose number is not yet registered and polls the server until
 * it is. PhoneNumberView passes the SMS body and number in through SetSMSContentAndNumber before
 * opening this view, and they are stored on the static instance set in Awake. While the
 * instruction object is active, the root and purchase views are inactive and the IAP flow is
 * running, Update counts unscaled time and asks PurchaseServer about registration about every two
 * seconds. A positive answer opens the purchase prompt and ends the polling. The buttons return to
 * number entry, close the flow with a failure reason, or open the device's SMS app.
 */
namespace Fenrinex.IAP.Bangladesh.Robi
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using Fenrinex.IAP.Bangladesh.ServerConnection;

    public class InstructionView : MonoBehaviour
    {
        [SerializeField] Button instructionViewBackBtn = null;
        [SerializeField] Button instructionViewCrossBtn = null;
        [SerializeField] Button instructionViewSMS_Btn = null;

        [SerializeField] GameObject anyInstructionObject = null;
        [SerializeField] GameObject anyRootViewObject = null;
        [SerializeField] GameObject anyPurchaseViewObject = null;

        private string smsContent = string.Empty;

        static InstructionView instance;

        string phoneNum;

        /// <summary>
        /// Writes through the static instance, so Awake must already have run. Clearing
        /// userRegistered lets polling start again for a new number.
        /// </summary>
        public static void SetSMSContentAndNumber(string content, string phoneNum)
        {
            instance.smsContent = content;
            instance.phoneNum = phoneNum;
            instance.userRegistered = false;
        }

        private void Awake()
        {
            // The most recent Awake wins, and every static method acts on that object.
            instance = this;
            userRegistered = false;
        }

        private void Start()
        {
            // Existing listeners are cleared so that each click runs only the handler added below.
            instructionViewBackBtn.onClick.RemoveAllListeners();
            instructionViewBackBtn.onClick.AddListener(() =>
            {
                AllViewControl.OpenView(ViewType.PhoneNumInputView_Robi);
            });

            instructionViewCrossBtn.onClick.RemoveAllListeners();
            instructionViewCrossBtn.onClick.AddListener(() =>
            {
                AllViewControl.HideView();
                // The flow is reported as ended unsuccessfully, with the enum name as the reason
                // string.
                BangladeshIAPSystem.SignalCompletion(false, Reason.Instruction_View_Closed_ROBI.ToString(), true);
            });

            instructionViewSMS_Btn.onClick.RemoveAllListeners();
            instructionViewSMS_Btn.onClick.AddListener(() =>
            {
                string recipient = "21213";
                // EscapeDataString keeps spaces and symbols intact inside the URI, so a body of
                // "MAD 123" becomes "MAD%20123".
                string smsURL = string.Format("sms:{0}?body={1}", recipient, Uri.EscapeDataString(smsContent));
                Application.OpenURL(smsURL);

            });
        }

        float timer = 0;
        const float checkInterval = 2.0f;

        bool userRegistered;


        private void Update()
        {
            if (anyInstructionObject.activeInHierarchy && !anyRootViewObject.activeInHierarchy && !anyPurchaseViewObject.activeInHierarchy && BangladeshIAPSystem.AreWeWithinFlow)
            {
                // Unscaled time keeps polling running while Time.timeScale is 0. The strict
                // greater-than test fires just after 2 seconds, and resetting to 0 drops any
                // overshoot.
                timer += Time.unscaledDeltaTime;
                if (timer > checkInterval)
                {
                    timer = 0;
                    CheckRegistration();
                }
            }
        }

        private void CheckRegistration()
        {
            // The conditions are checked again, and nothing is sent once the user is registered,
            // so a positive answer stops further server calls.
            if (!userRegistered && anyInstructionObject.activeInHierarchy && !anyRootViewObject.activeInHierarchy && !anyPurchaseViewObject.activeInHierarchy && BangladeshIAPSystem.AreWeWithinFlow)
            {
                PurchaseServer.PlayerRegistrationFlagForRobi(phoneNum, OnCheck);
            }
        }

        /// <summary>
        /// A "not registered" answer waits for the timer's next check.
        /// </summary>
        private void OnCheck(bool registered)
        {
            // Storing the answer is what makes CheckRegistration skip the server from now on.
            userRegistered = registered;
            if (registered)
            {
                AllViewControl.OpenView(ViewType.PurchasePromptView_Robi);
            }
        }

        /// <summary>
        /// Only the timer is cleared; userRegistered is set back to false by Awake and by a new
        /// number.
        /// </summary>
        private void ResetScript()
        {
            timer = 0;
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
