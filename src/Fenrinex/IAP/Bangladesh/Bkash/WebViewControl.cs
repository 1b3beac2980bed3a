/*
 * Runs the Bkash payment. StartBkashFlow shows a loader, asks PurchaseServer for a pay URL, opens
 * the web view and hands the URL to WebViewCore, whose single boolean callback decides the
 * outcome. On success the current transaction moves to Consumed, the view closes, completion is
 * signalled and a consume confirmation is sent. On failure the transaction becomes Invalid and
 * completion is signalled as failed. The static instance is set in Awake, so StartBkashFlow and
 * ResetAll need this component to have woken first.
 */
using UnityEngine;
using Fenrinex.IAP.Bangladesh.ServerConnection;
using Fenrinex.IAP.Bangladesh.TransactionManagement;
using Fenrinex.IAP.Notifications;

namespace Fenrinex.IAP.Bangladesh.Bkash
{
    public class WebViewControl : MonoBehaviour
    {
        /// <summary>
        /// Single shared instance through which the static methods reach the serialized loader; the
        /// last component to run Awake is the one used.
        /// </summary>
        private static WebViewControl instance;
        [SerializeField]
        private GameObject loader;

        private void Awake() { instance = this; }

        internal static void StartBkashFlow()
        {
            // The loader stays on until the web view reports a result, or the URL fetch fails.
            instance.loader.SetActiveIAP(true);
            PurchaseServer.FetchBkashPayUrl((fetchSuccess, payUrl) =>
            {
                if (fetchSuccess)
                {
                    AllViewControl.OpenView(ViewType.BkashWebView);

                    // The state changes to SentToServer only after a URL has arrived, so a failed
                    // fetch never leaves a transaction marked as sent.
                    PurchaseServer.SetCurrentTransactionState(TransactionState.SentToServer);

                    WebViewCore.InitiateBkashTransaction(payUrl,
                        purchaseSuccess => {
                            instance.loader.SetActiveIAP(false);

                            if (purchaseSuccess)
                            {
                                //when bkash client API success and no exception
                                PurchaseServer.SetCurrentTransactionState(TransactionState.Consumed);

                                AllViewControl.HideView();
                                // With the default view back on RootView,
                                // GPSystem.IsOTPViewPending reads false afterwards.
                                AllViewControl.DefaultView = ViewType.RootView;

                                Notification.Show("Congratulations! Purchase successful!", true, () =>
                                {
                                    BangladeshIAPSystem.SignalCompletion(true, string.Empty, false);
                                },  true, 2f);

                                // Sent after the success notice has been queued, so the user sees
                                // success whatever the server confirmation later returns.
                                PurchaseServer.SendConsumeConfirmation(PurchaseServer.CurrentTransaction(), success => {

                                    if(success)
                                    {
                                        // The state steps through the acknowledged state to
                                        // Invalid only when the server confirms the consume; if
                                        // confirmation fails the transaction stays Consumed.
                                        PurchaseServer.SetCurrentTransactionState(TransactionState.ConsumeAcknowledgementSentConfirmationFromServer);
                                        PurchaseServer.SetCurrentTransactionState(TransactionState.Invalid);
                                    }

                                });
                            }
                            else
                            {
                                //when bkash client api failed or thrown some exception
                                PurchaseServer.SetCurrentTransactionState(TransactionState.Invalid);

                                Notification.Show("Could not purchase through bkash", true, ()=> {
                                    BangladeshIAPSystem.SignalCompletion(false, "purchase failed", false);
                                }, true, 3f);
                            }
                        }
                    );
                }
                else
                {
                    //when could not fetch pay url from server it will not even initiate bkash request
                    PurchaseServer.SetCurrentTransactionState(TransactionState.Invalid);
                    instance.loader.SetActiveIAP(false);

                    // This branch passes no callback, so no completion is signalled from it.
                    Notification.Show("Could not get pay info! Try again!!", false, null, false, 5f);
                }
            });
        }

        private void ResetScript() {}

        /// <summary>
        /// Also clears WebViewCore's stored purchase callback, so a web-view check still running
        /// afterwards reports to no one.
        /// </summary>
        internal static void ResetAll()
        {
            instance.ResetScript();
            WebViewCore.ResetAll();
        }
    }
}
