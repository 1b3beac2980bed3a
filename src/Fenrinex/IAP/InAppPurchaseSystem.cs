/*
 * Acts as the single persistent entry point for purchases. The first instance survives scene
 * loads, attaches a UnityIAPListener, and starts both store initialization and the
 * BangladeshIAPSystem; later copies destroy themselves. Each frame it tries to settle whether the
 * player is from Bangladesh, using the currency code of the first store product once the listener
 * reports initialization. BuyProduct checks the connection, then routes the request to
 * BangladeshIAPSystem or to the Unity store. For the Unity store, the callback waits in
 * OnPurchaseComplete until the listener or a failure notice fires it. The static members read the
 * instance, so they need Awake to have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenrinex.IAP.Bangladesh;
using Fenrinex.IAP.Bangladesh.TransactionManagement;
using Fenrinex.IAP.Notifications;
using Fenrinex.NativePlugins;
using Fenrinex.Utility;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Fenrinex.IAP
{
    [System.Serializable]
    public class InAppPurchaseSystem : MonoBehaviour
    {
        /// <summary>
        /// Set only by the first Awake and never cleared here, so later instances are destroyed
        /// even if the kept one is gone.
        /// </summary>
        private static bool referenceExist;
        private static InAppPurchaseSystem instance;

        private IStoreController m_StoreController; // Reference to the Purchasing system.
        private IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Purchasing subsystems.

        /// <summary>
        /// Pending callback for a Unity store purchase. UnityIAPListener passes it by ref to
        /// IapUtility.FireEventAndCleanup, which invokes it and resets it to null.
        /// </summary>
        public OnPurchase OnPurchaseComplete;

        private bool HasModuleBeenInit;

        private bool isPlayerLocalizationStable;

        /// <summary>
        /// The Inspector value stays in effect until CheckPlayerLocalization overwrites it.
        /// </summary>
        [SerializeField]
        private bool isPlayerFromBD;

        public void SetStoreData(IStoreController ctrl)
        {
            this.m_StoreController = ctrl;
        }

        public bool IsStoreValid()
        {
            return this.m_StoreController != null;
        }

        public void SetStoreExtensionProvider(IExtensionProvider prov)
        {
            this.m_StoreExtensionProvider = prov;
        }

        public bool IsStoreProviderValid()
        {
            return this.m_StoreExtensionProvider != null;
        }

        public static bool IsPlayerLocalizationStable
        {
            get
            {
                return instance.isPlayerLocalizationStable;
            }
        }

        public static bool IsPlayerFromBD
        {
            get
            {
                return instance.isPlayerFromBD;
            }
        }

        public static string CurrentlyRequestedProductID { get; private set; }
        public static IAPOrigin CurrentlySelectedProductsOrigin { get; private set; }

        private void Awake()
        {
            if (!InAppPurchaseSystem.referenceExist)
            {
                instance = this;
                InAppPurchaseSystem.referenceExist = true;
                DontDestroyOnLoad(this.gameObject);

                // Reuses a listener already on the object or adds one. It receives this system
                // before Initialize, because Initialize reads the store state through it.
                UnityIAPListener listener = this.GetComponent<UnityIAPListener>();
                if (listener == null)
                {
                    listener = this.gameObject.AddComponent<UnityIAPListener>();
                }

                // Cleared here so CheckPlayerLocalization waits for OnInitializeSystem.
                HasModuleBeenInit = false;
                isPlayerLocalizationStable = false;

                IapUtility.InitUtility(this);
                listener.InitListener(this);

                listener.Initialize();

                BangladeshIAPSystem.InitSystem();
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        #region start


        void Start()
        {
            Debug.Log("will check internet");
            // The callback only logs; later code reads the result through InternetChecker.hasIt.
            InternetChecker.CheckNet(() => { Debug.Log("now we will check player localization after internet check."); });
        }

        void Update()
        {
            CheckPlayerLocalization();
        }

        /// <summary>
        /// Stops for good once a first product is found. Until then, every frame where the store is
        /// ready but has no usable product, or where there is no connection, forces isPlayerFromBD
        /// to true. For example, a first product priced in "BDT" gives true, and one in "USD" gives
        /// false, both marked stable.
        /// </summary>
        private void CheckPlayerLocalization()
        {
            if (!this.isPlayerLocalizationStable)
            {
                if (this.HasModuleBeenInit && this.m_StoreController != null)
                {
                    if (this.m_StoreController.products != null)
                    {
                        Product[] all = m_StoreController.products.all;
                        if (all != null)
                        {
                            if (all.Length > 0)
                            {
                                if (all[0] != null)
                                {
                                    // Only the first product's currency decides the region.
                                    this.isPlayerFromBD = all[0].metadata.isoCurrencyCode == "BDT";
                                    this.isPlayerLocalizationStable = true;
                                    Debug.Log("currency has been updated, it is stable now?" + this.isPlayerLocalizationStable);
                                }
                                else
                                {
                                    this.isPlayerFromBD = true;
                                }
                            }
                            else
                            {
                                this.isPlayerFromBD = true;
                            }
                        }
                        else
                        {
                            this.isPlayerFromBD = true;
                        }
                    }
                    else
                    {
                        this.isPlayerFromBD = true;
                    }
                }
                else if (!InternetChecker.hasIt)
                {
                    // With a connection but no ready store, the current value is kept instead.
                    this.isPlayerFromBD = true;
                }
            }
        }

        /// <summary>
        /// Starts from the store's localized price, which is null if the store or product is
        /// missing. It then replaces that with a fixed TK string when the player counts as from
        /// Bangladesh. Any ID besides heart_10_prod and heart_25_prod gets the 39.99 string.
        /// </summary>
        public static string GetLocalCurrencyForProductID(string ID)
        {
            string currency = instance.GetLocCurrencyProdID(ID);
            //for now bangladesh
            if (instance.isPlayerFromBD)
            {
                if (ID == "heart_10_prod")
                {
                    currency = "TK 9.99";
                }
                else if (ID == "heart_25_prod")
                {
                    currency = "TK 19.99";
                }
                else
                {
                    currency = "TK 39.99";
                }
            }

            return currency;
        }

        private string GetLocCurrencyProdID(string ID)
        {
            if (this.m_StoreController == null)
            {
                return null;
            }
            if (this.m_StoreController.products == null)
            {
                return null;
            }
            Product prod = this.m_StoreController.products.WithID(ID);
            if (prod == null)
            {
                return null;
            }
            if (prod.metadata == null)
            {
                return null;
            }

            return prod.metadata.localizedPriceString;
        }

        #endregion

        internal void OnInitializeSystem()
        {
            HasModuleBeenInit = true;
        }

        #region buy_Related

        /// <summary>
        /// The failure paths and analytics report these statics, so a second BuyProduct before the
        /// first finishes replaces the ID they use.
        /// </summary>
        public static void BuyProduct(string productId, IAPOrigin origin, OnPurchase OnPurchase)
        {
            CurrentlyRequestedProductID = productId;
            CurrentlySelectedProductsOrigin = origin;
            Debug.Log("entered into the buy method.");
            InternetChecker.CheckNet(() =>
            {
                Debug.Log("internet checker returned.");
                if (InternetChecker.hasIt)
                {
                    Debug.Log("have internet");
                    // isPlayerFromBD is read when the check returns, which can be before
                    // localization is stable.
                    if (instance.isPlayerFromBD)
                    {
                        Debug.Log("try open bd iap system");
                        BangladeshIAPSystem.OpenSystem(productId, OnPurchase);
                    }
                    else
                    {
                        Debug.Log("try open gpg purchase");
                        instance.BuyProd(productId, OnPurchase);
                    }
                }
                else
                {
                    Debug.Log("do not have internet");
                    // Auto-close is off, so the failure callback runs only when the user dismisses
                    // the notice.
                    Notification.Show("Check your internet connection!", false, () => { OnPurchase(false, productId); }, false, 5);
                }
            });
        }

        /// <summary>
        /// Uses a realtime wait, so the delay still completes when Time.timeScale is zero.
        /// </summary>
        public static void Delay(float amount, Action OnComplete)
        {
            instance.StartCoroutine(instance.DelayCOR(amount, OnComplete));
        }

        private IEnumerator DelayCOR(float amount, Action OnComplete)
        {
            yield return new WaitForSecondsRealtime(amount);
            OnComplete();
        }

        public static void TryOpenPendingViewIfApplicable()
        {
            if (instance.isPlayerFromBD)
            {
                BangladeshIAPSystem.TryOpenPendingViewIfApplicable();
            }
        }

        private void BuyProd(string productId, OnPurchase OnPurchase)
        {
            // Overwrites any earlier pending callback, which then never runs.
            this.OnPurchaseComplete = OnPurchase;//save it to use while process complete method
            if (IapUtility.IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    IapUtility.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The outcome arrives later through UnityIAPListener's ProcessPurchase or
                    // OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    // The delay argument has no effect with auto-close false. The fail result is
                    // delivered once the notice is closed.
                    Notification.Show("Could not purchase!", false, () =>
                    {
                        IapUtility.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                        // Reports CurrentlyRequestedProductID, which differs from productId only
                        // if another BuyProduct has run since.
                        IapUtility.FireEventAndCleanup(IAPresult.fail, CurrentlyRequestedProductID, ref this.OnPurchaseComplete);
                    }, false, 5);
                }
            }
            else
            {
                Notification.Show("Could not purchase!", false, () =>
                {
                    IapUtility.Log("BuyProductID FAIL. Not initialized.");
                    IapUtility.FireEventAndCleanup(IAPresult.fail, CurrentlyRequestedProductID, ref this.OnPurchaseComplete);
                }, false, 5);
            }
        }
        #endregion

        public static void RestorePurchasesForIOS()
        {
            instance.RestorePurchases();
        }

        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        void RestorePurchases()
        {
            // Before OnInitialized has stored the controller and extensions, no restore request
            // can be made.
            if (!IapUtility.IsInitialized())
            {
                IapUtility.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                IapUtility.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // The result flag is not examined. Unity IAP delivers restored purchases through
                // ProcessPurchase.
                apple.RestoreTransactions((result) =>
                {
                    IapUtility.Log("RestorePurchases continuing: . If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                IapUtility.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
    }
}
