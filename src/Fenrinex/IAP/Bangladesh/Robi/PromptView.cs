/*
 * Confirms a purchase. Yes checks the internet connection, then asks PurchaseServer to buy, and
 * reports the outcome through a notification whose callback signals completion. The loader is
 * shown around each asynchronous step. On success the transaction is marked consumed, the views
 * close, the default view becomes the root view, and a consume confirmation is sent. On any other
 * result the current transaction is marked Invalid and the server code is mapped to a message. No
 * returns to phone number entry.
 */
namespace Fenrinex.IAP.Bangladesh.Robi
{
    using UnityEngine;
    using UnityEngine.UI;
    using Fenrinex.Utility;
    using Fenrinex.IAP.Bangladesh.ServerConnection;
    using Fenrinex.IAP.Notifications;
    using Fenrinex.IAP.Bangladesh.TransactionManagement;

    public class PromptView : MonoBehaviour
    {
        [SerializeField] Button promptViewYesBtn = null;
        [SerializeField] Button promptViewNoBtn = null;

        [SerializeField] GameObject loader = null;

        private void Start()
        {
            promptViewYesBtn.onClick.RemoveAllListeners();
            promptViewYesBtn.onClick.AddListener(() =>
            {
                // The loader covers the connectivity check and is hidden before the purchase
                // request shows it again.
                loader.SetActiveIAP(true);
                InternetChecker.CheckNet(() =>
                {
                    loader.SetActiveIAP(false);
                    // hasIt is read inside the callback, after CheckNet has finished.
                    if (InternetChecker.hasIt)
                    {
                        loader.SetActiveIAP(true);
                        PurchaseServer.TryPurchaseWithRobi((purchaseResult, transaction) =>
                        {
                            loader.SetActiveIAP(false);
                            if (purchaseResult == RobiPurchaseCode.ROBI_Success)
                            {
                                transaction.State = TransactionState.Consumed;
                                AllViewControl.HideView();
                                // The root view is recorded as the default view once a purchase
                                // has completed.
                                AllViewControl.DefaultView = ViewType.RootView;
                                // Completion is signalled only from the notification's callback,
                                // so it happens after the message has been shown (2 seconds).
                                Notification.Show("Congratulations! Purchase successful!", true, () => { BangladeshIAPSystem.SignalCompletion(true, string.Empty, false); }, true, 2f);
                                Debug.Log("transaction was successfull, lets look into it, transactionID: " + transaction.TransactionID);
                                // The confirmation is sent after the UI has already completed. If
                                // opSuccess is false, the transaction stays in the Consumed state.
                                PurchaseServer.SendConsumeConfirmation(transaction, opSuccess =>
                                {
                                    if (opSuccess)
                                    {
                                        // On a confirmed acknowledgement the state passes through
                                        // the acknowledgement value and ends as Invalid.
                                        transaction.State = TransactionState.ConsumeAcknowledgementSentConfirmationFromServer;
                                        transaction.State = TransactionState.Invalid;
                                    }
                                });
                            }
                            else
                            {
                                // For any code other than ROBI_Success the transaction argument is
                                // not used; the state is set through PurchaseServer instead.
                                PurchaseServer.SetCurrentTransactionState(TransactionState.Invalid);
                                var response = PurchaseServerUtility.GetUIStringForServerResult(purchaseResult);
                                // The failure reason passed on is the purchase code's enum name.
                                Notification.Show(response, true, () => { BangladeshIAPSystem.SignalCompletion(false, purchaseResult.ToString(), false); }, true, 3f);
                            }
                        });
                    }
                    else
                    {
                        Notification.Show("Check your internet connection!", true, () => { BangladeshIAPSystem.SignalCompletion(false, Reason.No_Internet.ToString(), false); }, true, 4f);
                    }
                });
            });

            promptViewNoBtn.onClick.RemoveAllListeners();
            promptViewNoBtn.onClick.AddListener(() =>
            {
                AllViewControl.OpenView(ViewType.PhoneNumInputView_Robi);
            });
        }

        private void ResetScript()
        {
            
        }

        internal static void ResetAll()
        {
            
        }
    }
}
