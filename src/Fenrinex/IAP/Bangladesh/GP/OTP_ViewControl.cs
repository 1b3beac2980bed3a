/*
 * Drives the OTP step of the GP purchase. ShowOTPView opens the OTP view, makes it the default
 * view, starts the TimerControl countdown and sends the phone number to PurchaseServer.
 * ProceedWithThisOTP checks the PIN format and the timer, sends the OTP, and turns the server code
 * into state changes, notices and a completion signal. TimerControl.IsTimesUpNotificationValid is
 * off while a server call is pending and is switched on once the number is accepted or an attempt
 * fails, so the timer's times-up handling goes ahead only at those points.
 */
using UnityEngine;
using UnityEngine.UI;

using Fenrinex.IAP.Bangladesh.ServerConnection;
using Fenrinex.IAP.Bangladesh.TransactionManagement;
using Fenrinex.IAP.Notifications;
using Fenrinex.Utility;

namespace Fenrinex.IAP.Bangladesh.GP
{
    internal class OTP_ViewControl : MonoBehaviour
    {
        private static OTP_ViewControl instance;

        [SerializeField]
        private InputField OTP_Inputfield;
        [SerializeField]
        private GameObject loader;

        private void Awake() { instance = this; }

        internal static void ShowOTPView(string phoneNum)
        {
            instance.OTP_Inputfield.text = string.Empty;

            Notification.Show("Please wait for OTP", false, null, false, 5f);
            AllViewControl.OpenView(ViewType.OTPView_GP);

            // GPSystem.IsOTPViewPending checks for this default view; a successful purchase sets
            // it back to RootView.
            AllViewControl.DefaultView = ViewType.OTPView_GP;

            instance.loader.SetActiveIAP(false);

            // Held false until the server accepts the number, so an expired timer waits instead of
            // reporting times up while the number is unconfirmed or rejected.
            TimerControl.IsTimesUpNotificationValid = false;

            InternetChecker.CheckNet(() =>
            {
                if (InternetChecker.hasIt)
                {
                    // The countdown starts before the number is sent. StartExecution returns at
                    // once while a countdown is still marked in process, so sending again does not
                    // restart the clock.
                    TimerControl.StartExecution();

                    PurchaseServer.SendPhoneNumberForOTP(phoneNum, success => {

                        if (success)
                        {
                            TimerControl.IsTimesUpNotificationValid = true;

                            Notification.Show("Number successful! Wait for OTP.", false, () => {
                            }, true, 4f);
                        }
                        else
                        {
                            Notification.Show("Invalid number", true, () => {
                            }, true, 4f);
                        }
                    });
                }
                else
                {
                    Notification.Show("Check your internet connection!", true, () => {
                    }, true, 4f);
                }
            });
        }

        internal static void ProceedWithThisOTP(string otpPIN)
        {
            // The PIN format is checked before the timer, so a malformed PIN gets "Give a valid
            // PIN!" even after time has run out.
            if (BangladeshIAPSystemUtil.IsTheGPOTP_PIN_Right(otpPIN))
            {
                if(!TimerControl.IsTimesUp)
                {
                    instance.loader.SetActiveIAP(true);
                    // Off for the length of the server call, so the timer cannot report times up
                    // while a result is pending.
                    TimerControl.IsTimesUpNotificationValid = false;

                    Notification.Show("Please wait", false, null, false, 5f);

                    InternetChecker.CheckNet(() => {
                        if (InternetChecker.hasIt)
                        {
                            PurchaseServer.SendOTPAndtryPurchase(otpPIN, (purchaseResult, transaction) =>
                            {
                                if (purchaseResult == GPPurchaseCode.GP_Success)
                                {
                                    // The state is set on the returned transaction object, while
                                    // the failure path below goes through
                                    // PurchaseServer.SetCurrentTransactionState.
                                    transaction.State = TransactionState.Consumed;

                                    AllViewControl.HideView();
                                    AllViewControl.DefaultView = ViewType.RootView;
                                    TimerControl.IsTimesUpNotificationValid = false;
                                    instance.loader.SetActiveIAP(false);

                                    Notification.Show("Congratulations! Purchase successful!", true, () =>
                                    {
                                        BangladeshIAPSystem.SignalCompletion(true, string.Empty, false);

                                        instance.OTP_Inputfield.text = string.Empty;
                                    }, true, 2f);

                                    Debug.Log("transaction was successfull, lets look into it, transactionID: " + transaction.TransactionID);

                                    // On confirmation the transaction steps through the
                                    // acknowledged state to Invalid; without confirmation it stays
                                    // Consumed.
                                    PurchaseServer.SendConsumeConfirmation(transaction, success =>{

                                        if(success)
                                        {
                                            transaction.State = TransactionState.ConsumeAcknowledgementSentConfirmationFromServer;
                                            transaction.State = TransactionState.Invalid;
                                        }

                                    });
                                }
                                else
                                {
                                    PurchaseServer.SetCurrentTransactionState(TransactionState.Invalid);
                                    // Switched back on so that, if the countdown has ended or ends
                                    // later, TimerControl can still report times up after this
                                    // failed attempt.
                                    TimerControl.IsTimesUpNotificationValid = true;
                                    instance.loader.SetActiveIAP(false);

                                    string prompt = PurchaseServerUtility.GetUIStringForServerResult(purchaseResult);

                                    // A wrong OTP only clears the field and leaves the view open
                                    // for another try while the timer runs; any other code ends
                                    // the flow and passes the code's name as the reason.
                                    if (purchaseResult == GPPurchaseCode.GP_Wrong_OTP)
                                    {
                                        Notification.Show(prompt, false, () => {
                                            instance.OTP_Inputfield.text = string.Empty;
                                        }, true, 3f);
                                    }
                                    else
                                    {
                                        Notification.Show(prompt, true, () =>
                                        {
                                            BangladeshIAPSystem.SignalCompletion(false, purchaseResult.ToString(), false);

                                            instance.OTP_Inputfield.text = string.Empty;
                                        }, true, 3f);
                                    }
                                }
                            });
                        }
                        else
                        {
                            // With no connection the flow ends with the reason No_Internet.
                            Notification.Show("Check your internet connection!", true, () =>
                            {
                                BangladeshIAPSystem.SignalCompletion(false, "No_Internet", false);
                            }, true, 4f);
                        }
                    });
                }
                else
                {
                    // Time ran out before a well-formed PIN was sent, so the flow ends with
                    // OTP_Times_Up.
                    Notification.Show("Times up! Try Again!", true, () =>
                    {
                        BangladeshIAPSystem.SignalCompletion(false, "OTP_Times_Up", false);

                        instance.OTP_Inputfield.text = string.Empty;
                    }, true, 4f);
                }
            }
            else
            {
                Notification.Show("Give a valid PIN!", false, null, false, 5f);

                instance.OTP_Inputfield.text = string.Empty;
            }
        }

        private void ResetScript()
        {
            // Only the loader is turned off here; GPSystem.ResetAll resets the timer flags
            // separately through TimerControl.ResetAll.
            loader.SetActiveIAP(false);
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
