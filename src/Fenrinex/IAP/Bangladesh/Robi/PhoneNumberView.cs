/*
 * Collects a phone number, checks its format, and asks the server whether it is registered in
 * order to choose the next view. Proceed reads the displayed number, hands the SMS body and number
 * to InstructionView, and then validates the number. A valid number shows the loader while
 * PurchaseServer answers. A registered number opens the purchase prompt. Otherwise the SMS
 * instruction view opens with the same body filled in. Edits to the input field update the hint
 * text. Back returns to the root view, and cross ends the flow as a failure.
 */
namespace Fenrinex.IAP.Bangladesh.Robi
{
    using UnityEngine;
    using UnityEngine.UI;
    using Fenrinex.IAP.Bangladesh.ServerConnection;
    using Fenrinex.Utility;

    public class PhoneNumberView : MonoBehaviour
    {
        static PhoneNumberView instance;
        [SerializeField] Button purchaseViewBackBtn = null;
        [SerializeField] Button purchaseViewCrossBtn = null;

        [SerializeField] Button purchaseViewProceedBtn = null;

        //the +number text in Purchase view
        [SerializeField] Text phoneNumberText = null;

        [SerializeField] Text instructionViewSMSText = null;

        [SerializeField] Text phoneNumInstructionText = null;

        [SerializeField] InputField phoneNumberField = null;

        [SerializeField] GameObject loader = null;


        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            purchaseViewBackBtn.onClick.RemoveAllListeners();
            purchaseViewBackBtn.onClick.AddListener(() =>
            {
                AllViewControl.HideView();
                RootControl.OpenRootView();
            });

            purchaseViewCrossBtn.onClick.RemoveAllListeners();
            purchaseViewCrossBtn.onClick.AddListener(() =>
            {
                AllViewControl.HideView();
                BangladeshIAPSystem.SignalCompletion(false, Reason.Purchase_View_Closed_ROBI.ToString(), true);
            });

            purchaseViewProceedBtn.onClick.RemoveAllListeners();
            purchaseViewProceedBtn.onClick.AddListener(() =>
            {
                // The number is read from the displayed Text, not from phoneNumberField.
                string phoneNum = phoneNumberText.text;
                // This runs before validation, so InstructionView receives the number and has its
                // registered flag cleared even when the input is empty or invalid.
                InstructionView.SetSMSContentAndNumber("MAD " + phoneNum, phoneNum);
                if (!string.IsNullOrEmpty(phoneNum))
                {
                    Debug.Log("lets check the number");
                    if (BangladeshIAPSystemUtil.IsTheROBIPhoneNumberRight(phoneNum))
                    {
                        Debug.Log("number valid so lets open otp view.");
                        // The loader stays up for the server request and is hidden in the callback
                        // whichever answer comes back.
                        loader.SetActiveIAP(true);
                        PurchaseServer.PlayerRegistrationFlagForRobi(phoneNum, registered =>
                        {
                            loader.SetActiveIAP(false);
                            if (registered)
                            {
                                AllViewControl.OpenView(ViewType.PurchasePromptView_Robi);
                            }
                            else
                            {
                                // The visible SMS text matches the body stored in InstructionView,
                                // so the instructions and the SMS button agree.
                                instructionViewSMSText.text = "MAD " + phoneNum;
                                AllViewControl.OpenView(ViewType.SMSinstructionView_Robi);
                            }
                        });
                    }
                    else
                    {
                        // instance is set to this object in Awake, so this is the view's own hint
                        // text.
                        instance.phoneNumInstructionText.text = "Enter a valid Number!";
                    }
                }
                else
                {
                    instance.phoneNumInstructionText.text = "Enter a valid Number!";
                }
            });

            phoneNumberField.onValueChanged.RemoveAllListeners();
            // Both typing and finishing an edit go through the same handler, so the hint updates
            // in either case.
            phoneNumberField.onValueChanged.AddListener(number => OnPhoneNumberChange(number));

            phoneNumberField.onEndEdit.RemoveAllListeners();
            phoneNumberField.onEndEdit.AddListener(number => OnPhoneNumberChange(number));
        }

        /// <summary>
        /// Empty input shows the error text and a valid number shows the neutral prompt. Non-empty
        /// input that fails validation leaves the current text unchanged.
        /// </summary>
        private void OnPhoneNumberChange(string numberNow)
        {
            if (!string.IsNullOrEmpty(numberNow))
            {
                if (BangladeshIAPSystemUtil.IsTheROBIPhoneNumberRight(numberNow))
                {
                    instance.phoneNumInstructionText.text = "Enter a Number.";
                }
            }
            else
            {
                instance.phoneNumInstructionText.text = "Enter a valid Number!";
            }
        }

        private void ResetScript()
        {
            // Restores the neutral hint and clears the SMS text that the Proceed handler sets.
            phoneNumInstructionText.text = "Enter a Number.";
            instructionViewSMSText.text = string.Empty;
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
