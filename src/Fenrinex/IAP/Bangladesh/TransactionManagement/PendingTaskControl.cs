/*
 * Resumes purchases whose server round trip did not finish. At startup it prunes the transaction
 * pool and waits 2 seconds of real time. It then resends pending purchases for transactions left
 * in SentToServer and resends confirmations for those left in ConsumeAcknowledgementSentToServer.
 * Each list is worked one transaction at a time, and the next request starts only after the
 * previous callback. When a pending purchase succeeds, the reward gems are added and the
 * registered listeners are told about that transaction.
 */
using UnityEngine;
using Fenrinex.IAP.Bangladesh;
using Fenrinex.IAP.Bangladesh.ServerConnection;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Fenrinex.IAP.Bangladesh.TransactionManagement
{
    public class PendingTaskControl : MonoBehaviour
    {
        /// <summary>
        /// Awake sets this, and AddOnConsumePendingTransaction dereferences it, so listeners can be
        /// added only after this component has awoken.
        /// </summary>
        static PendingTaskControl instance;
        List<Action<Transaction>> consumeTransactionList = new List<Action<Transaction>>();

        //Call to this provide the pending transaction data
        public static void AddOnConsumePendingTransaction(Action<Transaction> OnConsume)
        {
            if(instance.consumeTransactionList == null)
            {
                instance.consumeTransactionList = new List<Action<Transaction>>();
            }

            instance.consumeTransactionList.Add(OnConsume);
        }

        void Awake()
        {
            instance = this;

            TransactionPoolManager.RemoveCompletedTransactions();
            TransactionPoolManager.InitThePoolIfNeeded();

            // The two lists are snapshots taken after the wait, and their chains then run side by
            // side through PurchaseServer's static calls.
            StartCoroutine(Delay(2.0f, () =>
            {
                List<Transaction> tsAckList = TransactionPoolManager.AllTransactions.FindAll(entry =>
                {
                    return entry.State == TransactionState.ConsumeAcknowledgementSentToServer;
                });

                List<Transaction> tsRqList = TransactionPoolManager.AllTransactions.FindAll(entry =>
                {
                    return entry.State == TransactionState.SentToServer;
                });

                MakeReapeatedPurchase(tsRqList);
                MakeRepeatedConfirmation(tsAckList);
            }));
        }

        IEnumerator Delay(float amount, Action OnComplete)
        {
            yield return new WaitForSecondsRealtime(amount);
            OnComplete.Invoke();
        }


        void MakeReapeatedPurchase(List<Transaction> tslist)
        {
            if (tslist != null && tslist.Count > 0)
            {
                // On success, the reward and the listener calls come before the confirmation is
                // sent. SendConsumeConfirmation then moves the state to
                // ConsumeAcknowledgementSentToServer, so a lost confirmation is retried at the
                // next start without granting the reward a second time.
                PurchaseServer.MakePendingPurchase(tslist[0], (success) =>
                {
                    if (success)
                    {
                        tslist[0].State = TransactionState.Consumed;
                        Transaction pending = tslist[0];
                        PlayerManager.AddRemoveGems(tslist[0].Reward);
                        if(tslist[0] != null && consumeTransactionList != null)
                        {
                            for(int i = 0; i < consumeTransactionList.Count; i++)
                            {
                                if ( consumeTransactionList[i] != null)
                                {
                                    consumeTransactionList[i].Invoke(tslist[0]);
                                }
                            }
                        }

                        PurchaseServer.SendConsumeConfirmation(tslist[0], (confirmed)=>
                        {
                            if (confirmed)
                            {
                                pending.State = TransactionState.ProcessCompleted;
                                // ProcessCompleted is overwritten at once, so a confirmed
                                // transaction ends in Invalid.
                                pending.State = TransactionState.Invalid;
                            }
                        });
                    }
                    // Removal and recursion happen after every reply, whether it succeeded or
                    // failed. A failed entry keeps its state until the next start, and three
                    // entries give three requests in sequence.
                    tslist.RemoveAt(0);
                    MakeReapeatedPurchase(tslist);
                });
            }
        }

        void MakeRepeatedConfirmation(List<Transaction> tslist)
        {
            if (tslist != null && tslist.Count > 0)
            {
                PurchaseServer.SendConsumeConfirmation(tslist[0], (success) =>
                {
                    if (success)
                    {
                        tslist[0].State = TransactionState.ProcessCompleted;
                        tslist[0].State = TransactionState.Invalid;
                    }
                    // As with purchases, a failed confirmation is dropped from this run but keeps
                    // its state, so the next start retries it.
                    tslist.RemoveAt(0);
                    MakeRepeatedConfirmation(tslist);
                });
            }
        }
    }
}
