/*
 * Sends the HTTP requests for the Bkash, Robi and GP purchase flows and for the shared
 * pending-purchase and confirmation calls, and reports each outcome through a caller callback.
 * Every request runs as a SrvCom coroutine on the static instance. The static entry points read
 * and write state kept on that instance: a phone number, token, product or ID captured during one
 * call is reused to build the next request. Calls within a flow must therefore come in order:
 * SendPhoneNumberForOTP before SendOTPAndtryPurchase, PlayerRegistrationFlagForRobi before
 * TryPurchaseWithRobi, and FetchBkashPayUrl before BkashCheckPurchaseFromWebview. Purchase calls
 * create a Transaction, add it to TransactionPoolManager and make it the current transaction,
 * while PurchaseServerUtility turns the raw responses into booleans or result codes. Several
 * GlobalSettings flags replace the network call with a canned result, given either at once or
 * after a delay.
 */
using UnityEngine;
using System.Collections;
using System;
using Fenrinex.IAP.Bangladesh.TransactionManagement;
using Fenrinex.IAP.Bangladesh;

namespace Fenrinex.IAP.Bangladesh.ServerConnection
{
    class PurchaseServer : MonoBehaviour
    {
        /// <summary>
        /// Awake sets this to the most recently awakened component. Every static entry point
        /// dereferences it, so a PurchaseServer must have awoken before any call is made, or the
        /// call throws a NullReferenceException.
        /// </summary>
        static PurchaseServer instance;

        /// <summary>
        /// This is the product of the flow in progress. SendOTPAndtryPurchase reads it instead of
        /// looking up the selection again, so the GP purchase uses the product that was selected
        /// when SendPhoneNumberForOTP ran.
        /// </summary>
        Products selectedProduct;
        /// <summary>
        /// Unlike the other fields, this one is static, so SetCurrentTransactionState and
        /// CurrentTransaction work through the class itself. Each purchase call overwrites it, and
        /// ResetAll sets it back to null.
        /// </summary>
        static Transaction currentTransaction;
        /// <summary>
        /// TryGetTokenAndTransactionID fills this from the GetToken response, and the GP purchase
        /// request sends it back. If that response was not JSON-shaped, the value left by earlier
        /// calls is kept.
        /// </summary>
        string token = string.Empty;
        string phoneNo = string.Empty;
        /// <summary>
        /// This holds a locally built ID after FetchBkashPayUrl or TryPurchaseWithRobi, or the
        /// otpTransactionID returned by the GP token request. SendOTPAndtryPurchase uses whichever
        /// value was written last.
        /// </summary>
        string transactionID = string.Empty;

        /// <summary>
        /// These three fields are filled from the pay URL response. BkashCheckPurchaseFromWebview
        /// sends the server-issued transaction ID and payment ID, not the local transactionID.
        /// </summary>
        string bkashPayUrl = string.Empty;
        string bkashPaymentID = string.Empty;
        string bkashTransactionIDfromServer = string.Empty;

        /// <summary>
        /// When no purchase call has set a transaction yet, or after ResetAll, this does nothing.
        /// </summary>
        public static void SetCurrentTransactionState(TransactionState state)
        {
            if(currentTransaction != null)
            {
                currentTransaction.State = state;
            }
        }

        public static Transaction CurrentTransaction()
        {
            return currentTransaction;
        }

        void Awake()
        {
            instance = this;
        }
        
        //Network safe function
        internal static void FetchBkashPayUrl(Action<bool, string> OnComplete)
        {
            string phoneNum = "8801000000000";
            Products selected = BangladeshIAPSystemUtil.GetProductForID(BangladeshIAPSystem.CurrentlySelectedProductID);

            instance.selectedProduct = selected;
            // The local ID joins the tick count, the product's integer enum value and the device
            // identifier with no separators. For example, ticks 637000000000000000, product 3 and
            // device "abc" give "6370000000000000003abc".
            string t_id = DateTime.Now.Ticks + string.Empty + (int)selected + SystemInfo.deviceUniqueIdentifier;
            instance.transactionID = t_id;
            string email = "payments@studio.example";

            // Query values are appended as they are, with no URL encoding.
            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/bkash/ghoori.php?func=RequestPurchase&phoneNumber=" + phoneNum +
                                                                                                        "&productID=" + (int)selected +
                                                                                                        "&transactionID=" + instance.transactionID +
                                                                                                        "&email=" + email;
            
            Debug.Log("fetch pay url server url: " + url);

            string details_2 = BangladeshIAPSystemUtil.GetTransactionDetails(instance.selectedProduct);
            int reward = BangladeshIAPSystemUtil.GetTransactionReward(instance.selectedProduct);
            Transaction ts = new Transaction(instance.transactionID, details_2, reward, instance.selectedProduct, TransactionProcessor.BKASH);

            // The pool entry is created in YetToBeProcessed before the request is sent.
            // PendingTaskControl resends only SentToServer and ConsumeAcknowledgementSentToServer
            // entries, so a Bkash transaction in this state is not retried at startup.
            TransactionPoolManager.AddTransaction(ts);
            ts.State = TransactionState.YetToBeProcessed;
            currentTransaction = ts;

            instance.StartCoroutine(instance.SrvCom(url, (webReqSuccess, response) =>
            {
                Debug.Log("bkash fetch pay url server response url: " + url + " success?" + webReqSuccess + " and response: " + response);
                // The pay URL, payment ID and server transaction ID are stored before the status
                // is judged. Any JSON-shaped reply overwrites them, even one with a non-200
                // status. A failed request arrives as an empty string, which leaves the previous
                // values in place.
                PurchaseServerUtility.TryBkashData(response, ref instance.bkashPayUrl, ref instance.bkashPaymentID, ref instance.bkashTransactionIDfromServer);

                // OnComplete receives true only when statusCode is 200. The parsed pay URL is
                // passed along whenever the JSON parses to an object, and an empty string is
                // passed otherwise.
                PurchaseServerUtility.ProcessSrvResultBkash(webReqSuccess, response, OnComplete);
            }));
        }

        /// <summary>
        /// This relies on a FetchBkashPayUrl call whose reply supplied the payment and server
        /// transaction IDs. Without one, those query values are sent empty.
        /// </summary>
        internal static void BkashCheckPurchaseFromWebview(Action<bool> OnComplete)
        {
            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/bkash/ghoori.php?func=PaymentStatus" +
                                    "&transactionID=" + instance.bkashTransactionIDfromServer + 
                                    "&paymentID=" + instance.bkashPaymentID;

            Debug.Log("bkash purchase check server url: " + url);

            instance.StartCoroutine(instance.SrvCom(url, (webReqSuccess, response) =>
            {
                Debug.Log("bkash purchase check server response url: " + url + " success?" + webReqSuccess + " and response: " + response);
                // For this result type, success is read from its status field, through the
                // separate branch in GetStatus.
                PurchaseServerUtility.ProcessSrvResult<BkashPurchaseCheckResult>(webReqSuccess, response, OnComplete);
            }));
        }

        /// <summary>
        /// WaitForSecondsRealtime counts unscaled time, so the wait is neither paused nor stretched
        /// by Time.timeScale.
        /// </summary>
        IEnumerator Delay(float amount, Action OnComplete)
        {
            yield return new WaitForSecondsRealtime(amount);
            OnComplete.Invoke();
        }

        /// <summary>
        /// The emulated paths use this so that their callback fires later, from a coroutine,
        /// instead of during the call itself.
        /// </summary>
        static void EmulateDelay(float amount, Action OnComplete)
        {
            instance.StartCoroutine(instance.Delay(amount, OnComplete));
        }

        internal static void PlayerRegistrationFlagForRobi(string mobNum, Action<bool> OnComplete)
        {
            string phoneNum = mobNum;

            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/robi/robi.php?func=CheckRegistration" + 
                            "&phoneNumber=" + phoneNum;
            // The number is stored before the check, even in emulation, because
            // TryPurchaseWithRobi sends this stored number instead of taking one as a parameter.
            instance.phoneNo = phoneNum;
            Debug.Log("phone num send url: " + url);
            // With EmulateRobiRegistration set, no request is made. After 5 seconds the callback
            // gets false if EmulateRobiRegistrationFail is also set, and true otherwise.
            if (GlobalSettings.EmulateRobiRegistration)
            {
                if (GlobalSettings.EmulateRobiRegistrationFail)
                {
                    EmulateDelay(5f, () =>
                    {
                        OnComplete.Invoke(false);
                    });
                }
                else
                {
                    EmulateDelay(5f, () =>
                    {
                        OnComplete.Invoke(true);
                    });
                }
            }
            else
            {
                instance.StartCoroutine(instance.SrvCom(url, (webReqSuccess, response) =>
                {
                    Debug.Log("registration check server response url: " + url + " success?" + webReqSuccess + " and response: " + response);
                    // The callback gets true only for a successful request whose JSON statusCode
                    // is 200.
                    PurchaseServerUtility.ProcessSrvResult<RobiRegistrationCheckResult>(webReqSuccess, response, OnComplete);
                }));
            }
        }

        internal static void TryPurchaseWithRobi(Action<RobiPurchaseCode, Transaction> OnComplete)
        {
            Products selected = BangladeshIAPSystemUtil.GetProductForID(BangladeshIAPSystem.CurrentlySelectedProductID);
            instance.selectedProduct = selected;
            // This builds the same tick, product and device ID as the Bkash path.
            string t_id = DateTime.Now.Ticks + string.Empty + (int)selected + SystemInfo.deviceUniqueIdentifier;
            instance.transactionID = t_id;
            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/robi/robi.php?func=Purchase" + 
                                                                        "&phoneNumber=" + instance.phoneNo +
                                                                        "&productID=" + (int)selected +
                                                                        "&transactionID=" + t_id;
            string g_tid = t_id;

            string details_2 = BangladeshIAPSystemUtil.GetTransactionDetails(instance.selectedProduct);
            int reward = BangladeshIAPSystemUtil.GetTransactionReward(instance.selectedProduct);
            Transaction ts = new Transaction(g_tid, details_2, reward, instance.selectedProduct, TransactionProcessor.ROBI);

            // Unlike the Bkash path, the state becomes SentToServer before the request goes out.
            // If the app stops before a reply arrives, PendingTaskControl resends this transaction
            // as a pending purchase at the next start.
            currentTransaction = ts;
            Debug.Log("t-id: " + g_tid + " from transaction data" + ts.TransactionID);
            TransactionPoolManager.AddTransaction(ts);
            Debug.Log("after adding into the pool, t-id:" + g_tid + " and from transaction data: " + ts.TransactionID);
            ts.State = TransactionState.SentToServer;
            Debug.Log("after state set, transaction ID: " + ts.TransactionID);
            Debug.Log("otp transaction ID time url : " + url);
            if (GlobalSettings.EmulateRobiSystem)
            {
                // The emulated code is chosen before the 5-second delay, so flags changed during
                // the wait do not affect it.
                RobiPurchaseCode emuResult = PurchaseServerUtility.GetEmulatedResultRobi();

                EmulateDelay(5f, () =>
                {
                    Debug.Log("emulation time e je ID: " + ts.TransactionID);
                    OnComplete.Invoke(emuResult, ts);
                });
            }
            else
            {
                // The same Transaction object is passed back with the code, and this method never
                // changes its state after the reply. Acting on the result is left to the caller.
                instance.StartCoroutine(instance.SrvCom(url, (success, response) =>
                {
                    Debug.Log("transaction server response, url: " + url + " success? " + success + " and response: " + response);
                    // GetRobiResult parses the Robi reply as GPOTPResult and reads only
                    // statusCode.
                    RobiPurchaseCode serverResult = PurchaseServerUtility.GetRobiResult(success, response);
                    OnComplete.Invoke(serverResult, ts);
                }));
            }
        }

        /// <summary>
        /// This starts the GP flow. Its response supplies the token and OTP transaction ID that
        /// SendOTPAndtryPurchase needs, and the selected product is fixed here for that later call.
        /// </summary>
        internal static void SendPhoneNumberForOTP(string phoneNum, Action<bool> OnComplete)
        {
            Products selected = BangladeshIAPSystemUtil.GetProductForID(BangladeshIAPSystem.CurrentlySelectedProductID);
            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/gp/gp.php?func=GetToken&phone=" + phoneNum 
                                                                        + "&productID=" + (int)selected;
            instance.phoneNo = phoneNum;
            instance.selectedProduct = selected;
            Debug.Log("phone num send url: " + url);
            instance.StartCoroutine(instance.SrvCom(url,
                (webReqSuccess, response) =>
                {
                    Debug.Log("phone num send server response url: " + url + " success?" + webReqSuccess + " and response: " + response);
                    // As in the Bkash path, the token and transaction ID are captured before
                    // success is judged.
                    PurchaseServerUtility.TryGetTokenAndTransactionID(response, ref instance.token, ref instance.transactionID);
                    PurchaseServerUtility.ProcessSrvResult<GPPhoneNumberResult>(webReqSuccess, response, OnComplete);
                }));
        }

        /// <summary>
        /// Call this only after SendPhoneNumberForOTP. The phone number, token, transaction ID and
        /// product all come from instance fields that call set.
        /// </summary>
        internal static void SendOTPAndtryPurchase(string OTP_PIN, Action<GPPurchaseCode, Transaction> OnComplete)
        {
            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/gp/gp.php?func=Purchase" +
                                                        "&phone=" + instance.phoneNo +
                                                        "&transactionPin=" + OTP_PIN +
                                                        "&otpTransID=" + instance.transactionID +
                                                        "&token=" + instance.token +
                                                        "&productID=" + (int)instance.selectedProduct;
            // This copy is used only for logging, with the PIN and token masked; the unmasked URL
            // is the one sent. Replace matches the exact fragments, so a PIN of 1234 turns
            // "&transactionPin=1234" into "&transactionPin=***".
            string logUrl = url.Replace("&transactionPin=" + OTP_PIN, "&transactionPin=***").Replace("&token=" + instance.token, "&token=***");
            // In the GP flow the transaction ID is the server's otpTransactionID, not one built
            // locally as in the other two flows.
            string g_tid = instance.transactionID;

            string details_2 = BangladeshIAPSystemUtil.GetTransactionDetails(instance.selectedProduct);
            int reward = BangladeshIAPSystemUtil.GetTransactionReward(instance.selectedProduct);
            Transaction ts = new Transaction(g_tid, details_2, reward, instance.selectedProduct, TransactionProcessor.GP);

            currentTransaction = ts;
            Debug.Log("t-id: " + g_tid + " from transaction data" + ts.TransactionID);
            TransactionPoolManager.AddTransaction(ts);
            Debug.Log("after adding into the pool, t-id:" + g_tid + " and from transaction data: " + ts.TransactionID);
            ts.State = TransactionState.SentToServer;
            Debug.Log("after state set, transaction ID: " + ts.TransactionID);
            Debug.Log("otp transaction ID time url : " + logUrl);
            // EmulateGPSystem switches this path to emulation, and the individual GP flags read by
            // GetEmulatedResultGP decide which code comes back.
            if (GlobalSettings.EmulateGPSystem)
            {
                GPPurchaseCode emuResult = PurchaseServerUtility.GetEmulatedResultGP();

                EmulateDelay(5f, () =>
                {
                    Debug.Log("emulation time e je ID: " + ts.TransactionID);
                    OnComplete.Invoke(emuResult, ts);
                });
            }
            else
            {
                instance.StartCoroutine(instance.SrvCom(url, (success, response) =>
                {
                    Debug.Log("otp transaction server response, url: " + logUrl + " success? " + success + " and response: " + response);
                    GPPurchaseCode serverResult = PurchaseServerUtility.GetOTPResult(success, response);
                    OnComplete.Invoke(serverResult, ts);
                }));
            }
        }

        /// <summary>
        /// This resends a transaction left in SentToServer and sets that state again before the
        /// request. With EmulateGPPurchase set, the callback fires at once with true, with no
        /// request and no delay.
        /// </summary>
        internal static void MakePendingPurchase(Transaction transaction, Action<bool> OnComplete)
        {
            string url =    GlobalSettings.PurchaseServerUrl + "/wreckingmad/general/general.php?func=PendingPurchase" +
                                                                "&transactionID=" + transaction.TransactionID;
            transaction.State = TransactionState.SentToServer;
            Debug.Log("pending purchase: url: " + url);
            if (GlobalSettings.EmulateGPPurchase)
            {
                OnComplete.Invoke(true);
            }else
            {
                instance.StartCoroutine(instance.SrvCom(url, (webReqSuccess, response) =>
                {
                    Debug.Log("pending purchase server response, url: " + url + " success? " + webReqSuccess + " and response: " + response);
                    PurchaseServerUtility.ProcessSrvResult<ServerGenericResult>(webReqSuccess, response, OnComplete);
                }));
            }
        }

        /// <summary>
        /// The state moves to ConsumeAcknowledgementSentToServer before the request. If no
        /// confirmation arrives, PendingTaskControl resends only this confirmation at the next
        /// start and does not grant the reward again.
        /// </summary>
        internal static void SendConsumeConfirmation(Transaction transaction, Action<bool> OnComplete)
        {
            string url = GlobalSettings.PurchaseServerUrl + "/wreckingmad/general/general.php?func=ConfirmPurchase" +
                                                                "&transactionID=" + transaction.TransactionID;
            transaction.State = TransactionState.ConsumeAcknowledgementSentToServer;
            Debug.Log("pending purchase confirmation, hit url: " + url);
            if (GlobalSettings.EmulateGPSystem)
            {
                OnComplete.Invoke(true);
            }else
            {
                instance.StartCoroutine(instance.SrvCom(url, (webReqSuccess, response) =>
                {
                    Debug.Log("pending purchase confirmation server response, url: " + url + " we have got success?" + webReqSuccess + " and the response is: " + response);
                    PurchaseServerUtility.ProcessSrvResult<ServerGenericResult>(webReqSuccess, response, OnComplete);
                }));
            }
        }

        //SRVCOM/HTTP LIBRARy functions
        //Network will never stall the main thread
        IEnumerator SrvCom(string apiUrl, Action<bool, string> OnComplete)
        {
            WWW www = new WWW(apiUrl);
            // Yielding the WWW object resumes the coroutine once the download finishes or fails,
            // so the main thread is not blocked.
            yield return www;
            // A null or empty error counts as success. On failure the callback gets an empty
            // string instead of the body, and the parsers downstream treat that as non-JSON and
            // report failure.
            bool anySuccess = string.IsNullOrEmpty(www.error) ? true : false;
            OnComplete.Invoke(anySuccess, anySuccess ? www.text : string.Empty);
        }

        void ResetScript()
        {
            // Only the current transaction is cleared. The phone number, token, IDs and product
            // stay until the next flow overwrites them.
            currentTransaction = null;
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
