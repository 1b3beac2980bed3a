/*
 * Represents one purchase transaction whose fields are stored in PlayerPrefs as a single
 * separator-joined string under a key made of the ID plus the key signature. The full constructor
 * writes a new record in the YetToBeProcessed state, and the ID-only constructor reads an existing
 * record back. Reading or writing State reloads every field from PlayerPrefs first, so the object
 * follows the stored record rather than keeping its own copy. SetNewState always rewrites the
 * whole record, never a single field.
 */
using UnityEngine;

namespace Fenrinex.IAP.Bangladesh.TransactionManagement
{
    public class Transaction
    {
        /// <summary>
        /// private backing field to save transaction state.
        /// Note: do not save state to disk by setting this value as it will not be saved.
        /// USE the TransactionState 'State' property for state related jobs!
        /// </summary>
        private TransactionState _state;

        /// <summary>
        /// Every field, TransactionID included, is replaced by what FetchDataFromDisk parses. A
        /// missing or malformed record therefore leaves TransactionID as "INVALID", Reward as -1
        /// and State as Invalid.
        /// </summary>
        internal Transaction(string TransactionID)
        {
            this.TransactionID = TransactionID;
            // For ID "abc" the key is "abc" followed by the key signature. GetProductID strips
            // that signature again when the pool rebuilds transactions from stored keys.
            this.TransactionKeyInPlayerPref = TransactionID + TransactionUtility.GetIDKeySign();
            FetchDataFromDisk();
        }

        internal Transaction(string TransactionID,
            string TransactionDetails,
            int Reward,
            Products tiedProduct,
            TransactionProcessor paymentMethod)
        {
            this.TransactionID = TransactionID;
            this.TransactionKeyInPlayerPref = TransactionID + TransactionUtility.GetIDKeySign();
            this.TransactionDetails = TransactionDetails;
            this.Reward = Reward;
            this.TiedProduct = tiedProduct;
            this.transactionMethod = paymentMethod;
            // The record is written at once, before the transaction is added to any pool. _state
            // itself is not set here and is only filled on the next State access.
            this.SetNewState(TransactionState.YetToBeProcessed);
        }

        #region properties
        /// <summary>
        /// accesing it does not load from disk and not validated by checking if null reference is there
        /// </summary>
        internal string TransactionKeyInPlayerPref { get; private set; }

        /// <summary>
        /// accesing it does not load from disk and not validated by checking if null reference is there
        /// </summary>
        internal string TransactionID { get; private set; }

        /// <summary>
        /// //accesing it does not load from disk and not validated by checking if null reference is there
        /// </summary>
        internal string TransactionDetails { get; private set; }

        /// <summary>
        /// //accesing it does not load from disk and not validated by checking if null reference is there
        /// </summary>
        internal int Reward { get; private set; }

        /// <summary>
        /// //accesing it does not load from disk and not validated by checking if null reference is there
        /// </summary>
        internal Products TiedProduct { get; private set; }

        /// <summary>
        /// Saved as its int value in the last of the six record fields.
        /// </summary>
        internal TransactionProcessor transactionMethod { get; private set; }

        /// <summary>
        /// accesing it loads the data from disk
        /// </summary>
        internal TransactionState State
        {
            get
            {
                // Each read costs a PlayerPrefs lookup and a full parse of the record.
                this.FetchDataFromDisk();
                return _state;
            }

            set
            {
                // Reloading before the write makes the new state get saved next to the stored
                // details, reward, product and method. For a missing record, those are the
                // parser's defaults.
                this.FetchDataFromDisk();
                SetNewState(value);
            }
        }
        #endregion

        private void SetNewState(TransactionState newState)
        {
            string seporator = TransactionUtility.GetTrDataSeperator();
            // The field order must match the parsing in GetTransactionDetails: key, details,
            // reward, state, product, method. If the details text contains the separator, the
            // record splits into more than six parts and reads back as defaults.
            string data = this.TransactionKeyInPlayerPref + seporator +
                this.TransactionDetails + seporator +
                this.Reward + seporator +
                ((int)newState) + seporator +
                ((int)this.TiedProduct) + seporator +
                ((int)this.transactionMethod);

            PlayerPrefs.SetString(TransactionKeyInPlayerPref, data);
            Debug.Log("PF key: 'this.TransactionKeyInPlayerPref': " 
                + this.TransactionKeyInPlayerPref 
                + " and 'this.TransactionDetails': "
                + this.TransactionDetails + " and 'this.Reward':" 
                + this.Reward + " and '((int)newState)': "
                +((int)newState) + " and '((int)TiedProduct)':" + ((int)this.TiedProduct)
                + " and sep: " + seporator);
            Debug.Log("transaction data saved with key: " + this.TransactionKeyInPlayerPref + " and the data: "+ data);
        }
        private void FetchDataFromDisk()
        {
            // These locals are kept only when the key is null or empty, because
            // GetTransactionDetails then returns without assigning. Otherwise it overwrites them
            // with its own defaults or with the parsed values.
            string id = string.Empty; 
            string details = string.Empty; 
            int reward = -1; 
            TransactionState state = TransactionState.Invalid; 
            Products tiedProduct = Products.Adhuli; 
            TransactionProcessor paymentMethod = TransactionProcessor.GP;

            TransactionUtility.GetTransactionDetails(TransactionKeyInPlayerPref, ref id,
                ref details, ref reward, ref state, ref tiedProduct, ref paymentMethod);

            this.TransactionID = id;
            this.TransactionDetails = details;
            this.Reward = reward;
            this._state = state;
            this.TiedProduct = tiedProduct;
            this.transactionMethod = paymentMethod;
        }

    }
}
