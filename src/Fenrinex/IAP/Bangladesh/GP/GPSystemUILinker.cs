/*
 * Wires the serialized buttons and phone field of the GP purchase and OTP views to their
 * controllers in Start, after Awake has set the static instance. The purchase-view back button
 * returns to the root view. Both cross buttons end the flow as not completed, each with its own
 * reason string. The proceed buttons pass the displayed phone number or OTP text to
 * PurchaseViewControl and OTP_ViewControl.
 */
using Fenrinex.IAP.Notifications;
using Fenrinex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.IAP.Bangladesh.GP
{
    internal class GPSystemUILinker : MonoBehaviour
    {
        //Different kind of views
        [SerializeField]
        private Button purchaseViewBackBtn;
        [SerializeField]
        private Button purchaseViewCrossBtn;
        [SerializeField]
        private Button purchaseViewProceedBtn;

        [SerializeField]
        private Button OtpViewbackBtn;
        [SerializeField]
        private Button otpViewCrossBtn;
        [SerializeField]
        private Button OtpViewProceedBtn;

        [SerializeField]
        private Text phoneNumberText;
        [SerializeField]
        private Text OTP_PIN_Text;
        [SerializeField]
        private InputField phoneNumberField;

        private static GPSystemUILinker instance;
        private void Awake() { instance = this; }

        private void Start()
        {
            // Each handler clears code-added listeners before adding its own, so running Start
            // again does not stack duplicate handlers.
            purchaseViewBackBtn.onClick.RemoveAllListeners();
            purchaseViewBackBtn.onClick.AddListener(()=> {
                AllViewControl.HideView();
                RootControl.OpenRootView();
            });

            purchaseViewCrossBtn.onClick.RemoveAllListeners();
            purchaseViewCrossBtn.onClick.AddListener(() => {
                AllViewControl.HideView();
                BangladeshIAPSystem.SignalCompletion(false, "Purchase_View_Closed", true);
            });

            purchaseViewProceedBtn.onClick.RemoveAllListeners();
            purchaseViewProceedBtn.onClick.AddListener(() => {
                // The number is read from the phoneNumberText label, not from phoneNumberField
                // itself.
                PurchaseViewControl.PressProceedWithThisPhoneNo(phoneNumberText.text);
            });

            OtpViewbackBtn.onClick.RemoveAllListeners();
            OtpViewbackBtn.onClick.AddListener(() => {
                // Goes back to the purchase view without touching the OTP timer.
                AllViewControl.OpenView(ViewType.PurchaseView_GP);
            });

            otpViewCrossBtn.onClick.RemoveAllListeners();
            otpViewCrossBtn.onClick.AddListener(() => {
                AllViewControl.HideView();
                BangladeshIAPSystem.SignalCompletion(false, "OTP_View_Closed", true);
            });

            OtpViewProceedBtn.onClick.RemoveAllListeners();
            OtpViewProceedBtn.onClick.AddListener(() => {
                // The OTP text is cleared right after it is handed over, so each press sends only
                // what was entered since the last press.
                OTP_ViewControl.ProceedWithThisOTP(OTP_PIN_Text.text);
                OTP_PIN_Text.text = string.Empty;
            });

            // Value changes and end of editing both call OnPhonenumberChange, so the hint updates
            // while typing and again when editing ends.
            phoneNumberField.onValueChanged.RemoveAllListeners();
            phoneNumberField.onValueChanged.AddListener((number) => {
                PurchaseViewControl.OnPhonenumberChange(number);
            });

            phoneNumberField.onEndEdit.RemoveAllListeners();
            phoneNumberField.onEndEdit.AddListener((number) => {
                PurchaseViewControl.OnPhonenumberChange(number);
            });
        }

        private void ResetScript() {}

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
