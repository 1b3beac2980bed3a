/*
 * Keeps a process-wide list of Transaction objects and mirrors their PlayerPrefs keys in one pool
 * entry, where the keys are joined by the pool separator. The list is built lazily from that
 * entry: each stored key loses its signature and goes to the ID-only Transaction constructor,
 * which loads its record. Adding or removing transactions rewrites the pool entry from the current
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Fenrinex.IAP.Bangladesh.TransactionManagement
{
    internal class TransactionPoolManager
    {
        /// <summary>
        /// Shared static state, null until the first InitThePoolIfNeeded call.
        /// </summary>
        private static List<Transaction> _transactions = null;

        private TransactionPoolManager()
        {

        }

        internal static List<Transaction> AllTransactions
        {
            get
            {
                InitThePoolIfNeeded();
                return _transactions;
            }
        }

        /// <summary>
        /// IsPoolValid counts an empty list as invalid, so an empty pool is rebuilt from
        /// PlayerPrefs on every access.
        /// </summary>
        internal static void InitThePoolIfNeeded()
        {
            if (!IsPoolValid())
            {
                _transactions = null;
                _transactions = new List<Transaction>();

                string keys = PlayerPrefs.GetString(TransactionUtility.GetPoolDataKey(), string.Empty);
                // For example, a stored "A key" + separator + "B key" splits into two keys, and
                // each becomes a Transaction that loads its own record.
                string[] allValidKeys = Regex.Split(keys, TransactionUtility.GetTrKeySeperatorInPool());
                if (allValidKeys != null && allValidKeys.Length > 0)
                {
                    for (int i = 0; i < allValidKeys.Length; i++)
                    {
                        string prodID = TransactionUtility.GetProductID(allValidKeys[i]);
                        Transaction temp = new Transaction(prodID);
                        _transactions.Add(temp);
                    }
                }
            }
        }

        /// <summary>
        /// Removes transactions whose state is ProcessCompleted, YetToBeProcessed or Invalid and
        /// deletes their records. Any other state stays pooled. Each State check in the predicate
        /// reads and parses the record again.
        /// </summary>
        internal static void RemoveCompletedTransactions()
        {
            InitThePoolIfNeeded();
            List<Transaction> foundCompletedTrs = _transactions.FindAll(
                entry => entry.State == TransactionState.ProcessCompleted || entry.State == TransactionState.YetToBeProcessed || entry.State == TransactionState.Invalid);
            for (int i = 0; i < foundCompletedTrs.Count; i++)
            {
                PlayerPrefs.DeleteKey(foundCompletedTrs[i].TransactionKeyInPlayerPref);
                _transactions.Remove(foundCompletedTrs[i]);
            }
            // This runs even when nothing was removed, and then rewrites the same key list.
            UpdateTransactionKeyDataInPool();
        }

        private static void UpdateTransactionKeyDataInPool()
        {
            string newKeys = string.Empty;
            string sep = TransactionUtility.GetTrKeySeperatorInPool();

            // Joins the keys with no trailing separator, e.g. A + separator + B for two entries.
            // An empty list stores an empty string.
            for (int i = 0; i < _transactions.Count; i++)
            {
                if(i == _transactions.Count-1)
                {
                    newKeys += _transactions[i].TransactionKeyInPlayerPref;
                }
                else
                {
                    newKeys += _transactions[i].TransactionKeyInPlayerPref + sep;
                }
            }
            UnityEngine.PlayerPrefs.SetString(TransactionUtility.GetPoolDataKey(), newKeys);
        }

        /// <summary>
        /// There is no duplicate check, so adding the same transaction twice stores its key twice.
        /// </summary>
        internal static void AddTransaction(Transaction transaction)
        {
            InitThePoolIfNeeded();
            _transactions.Add(transaction);

            UpdateTransactionKeyDataInPool();
        }

        #region validation
        /// <summary>
        /// Any null entry also counts as invalid, which discards the whole list and reloads it.
        /// </summary>
        private static bool IsPoolValid()
        {
            bool result = true;
            if(_transactions == null)
            {
                result = false;
            }
            else if(_transactions.Count < 1)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < _transactions.Count; i++)
                {
                    if (_transactions[i] == null)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        } 
        #endregion
    }
}
