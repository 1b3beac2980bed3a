/*
 * Supplies the fixed separator and signature strings used to build and split stored transaction
 * data, and parses a stored record back into its six fields. A record joins the transaction key,
 * details, reward, state, product and payment method with the data separator. The pool entry joins
 * transaction keys with the key separator. Parsing falls back to fixed defaults for any record
 * that is missing or does not split into exactly six parts.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fenrinex.IAP.Bangladesh.TransactionManagement
{
    internal class TransactionUtility
    {
        /// <returns>returns product id by removing key signature</returns>
        internal static string GetProductID(string IAP_Prod_Key)
        {
            // Regex.Replace removes every occurrence of the signature, not just a trailing one.
            string productID = Regex.Replace(IAP_Prod_Key, TransactionUtility.GetIDKeySign(), string.Empty);
            return productID;
        }

        #region signatures
        /// <summary>
        /// Keys and fields are split only by these strings, so changing any of them makes records
        /// written with the old value unreadable.
        /// </summary>
        internal static string GetIDKeySign()
        {
            return "_IAP_##_KEY_";
        }

        internal static string GetTrDataSeperator()
        {
            return "_IAP_##_DATA_";
        }

        internal static string GetTrKeySeperatorInPool()
        {
            return "_IAP_TR_##_Key__";
        }

        internal static string GetPoolDataKey()
        {
            return "__IAP_DATA_##_POOL__";
        }

        #endregion

        /// <param name="transactionKeyInDisk">not checking if keys exists!!</param>
        internal static void GetTransactionDetails(string transactionKeyInDisk, ref string transactionID,
            ref string details, ref int reward, ref TransactionState state, ref Products tiedProduct, 
            ref TransactionProcessor method)
        {
            // Returns without touching the ref arguments, so the caller's own starting values
            // remain.
            if (string.IsNullOrEmpty(transactionKeyInDisk))
            {
                Debug.LogWarning("could not get transition as the transaction key in disk is either null or empty");
                return;
            }

            string allData = PlayerPrefs.GetString(transactionKeyInDisk, string.Empty);//protect from crash or not found errors!
            // Defaults are assigned before parsing. A missing record or a wrong part count then
            // yields ID "INVALID", details "No data", reward -1, state Invalid, product Adhuli and
            // method GP.
            transactionID = "INVALID";
            details = "No data";
            reward = -1;
            state = TransactionState.Invalid;
            tiedProduct = Products.Adhuli;
            method = TransactionProcessor.GP;
            Debug.Log("data from this key: " + transactionKeyInDisk);

            if (!string.IsNullOrEmpty(allData))
            {
                // A record written by Transaction.SetNewState splits into exactly six parts, in
                // the order key, details, reward, state, product, method.
                string[] parts = Regex.Split(allData, GetTrDataSeperator());
                Debug.Log("lets start printing data parts ");
                foreach (string part in parts)
                {
                    Debug.Log("data: " + part);
                }
                Debug.Log("end print");
                if (parts.Length == 6)
                {
                    Debug.Log("parts length is ok");

                    // Part 0 is the stored key, so stripping the signature recovers the plain ID.
                    transactionID = GetProductID(parts[0]);
                    Debug.Log("transaction ID: " + transactionID);

                    details = parts[1];
                    Debug.Log("details: " + details);

                    // int.TryParse sets its out value to 0 when parsing fails, so an unreadable
                    // number gives reward 0 rather than -1. The same holds for the three enum
                    // fields below.
                    int.TryParse(parts[2], out reward);
                    Debug.Log("reward string: " + parts[2] + " and persed result: " + reward);

                    int stateInInt = 6;
                    int.TryParse(parts[3], out stateInInt);
                    Debug.Log("state string: " + parts[3] + " and the state int is: " + stateInInt);
                    // The cast does no range check, so an out-of-range number becomes an enum
                    // value with no named member.
                    state = (TransactionState)stateInInt;
                    Debug.Log("int is casted into enum and its value is: " + state);

                    int tiedProductInt = 0;
                    int.TryParse(parts[4], out tiedProductInt);
                    Debug.Log("tied product int value string representation: " + parts[4]
                        + " and the persed value in int: " + tiedProductInt);
                    tiedProduct = (Products)tiedProductInt;
                    Debug.Log("tied product: " + tiedProduct);

                    int paymentMethodInt = 0;
                    int.TryParse(parts[5], out paymentMethodInt);
                    Debug.Log("payment method int value string representation: " + parts[5]
                        + " and the persed value in int: " + paymentMethodInt);
                    method = (TransactionProcessor)paymentMethodInt;
                    Debug.Log("method: " + method);
                }
            }
        }
    }
}
