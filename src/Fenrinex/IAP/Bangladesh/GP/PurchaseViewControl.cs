/*
 * Validates the phone number typed in the GP purchase view and shows a hint in instructionTxt. A
 * valid number on proceed hands over to OTP_ViewControl.ShowOTPView.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenrinex.IAP.Notifications;

namespace Fenrinex.IAP.Bangladesh.GP
{
    internal class PurchaseViewControl : MonoBehaviour
    {
        private static PurchaseViewControl instance;

        [SerializeField]
        private Text instructionTxt;

        private void Awake() { instance = this; }

        internal static void OnPhonenumberChange(string numberNow)
        {
            // An empty value shows the error hint, and a number passing IsTheGPPhoneNumberRight
            // shows "Enter a Number.". A non-empty number that fails the check leaves the hint as
            // it was.
            if (!string.IsNullOrEmpty(numberNow))
            {
                if (BangladeshIAPSystemUtil.IsTheGPPhoneNumberRight(numberNow))
                {
                    instance.instructionTxt.text = "Enter a Number.";
                }
            }
            else
            {
                instance.instructionTxt.text = "Enter a valid Number!";
            }
        }

        internal static void PressProceedWithThisPhoneNo(string phoneNum)
        {
            // Empty and invalid numbers get the same hint and nothing is sent; only a number
            // passing the check moves on to the OTP view.
            if (!string.IsNullOrEmpty(phoneNum))
            {
                Debug.Log("lets check the number");
                if (BangladeshIAPSystemUtil.IsTheGPPhoneNumberRight(phoneNum))
                {
                    Debug.Log("number valid so lets open otp view.");
                    OTP_ViewControl.ShowOTPView(phoneNum);
                }
                else
                {
                    instance.instructionTxt.text = "Enter a valid Number!";
                }
            }
            else
            {
                instance.instructionTxt.text = "Enter a valid Number!";
            }
        }

        private void ResetScript()
        {
            // Puts the hint back to its starting text.
            instance.instructionTxt.text = "Enter a Number.";
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
