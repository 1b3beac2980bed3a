/*
 * Connects Unity IAP to InAppPurchaseSystem. Initialize builds a purchasing configuration from the
 * IAPDescriptor asset and starts Unity IAP, which then calls back through the IStoreListener
 * methods. OnInitialized hands the controller and extension provider to the system, after which
 * IapUtility.IsInitialized is true. The purchase callbacks report each outcome to the system's
 * pending OnPurchaseComplete through IapUtility.FireEventAndCleanup. InitListener must run before
 * Initialize, and the description field must be assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Fenrinex.IAP
{
    public class UnityIAPListener : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Set by InitListener. Every callback reaches the pending purchase callback through it.
        /// </summary>
        private InAppPurchaseSystem sys;


        [SerializeField]
        private IAPDescriptor description;

        internal void InitListener(InAppPurchaseSystem sysCtrl)
        {
            this.sys = sysCtrl;
        }

        /// <summary>
        /// Skips only once a store controller has been stored by OnInitialized.
        /// </summary>
        internal void Initialize()
        {
            if (!sys.IsStoreValid())
            {
                if (IapUtility.IsInitialized())
                {
                    return;
                }

                ConfigurationBuilder configuration = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                if (description.useConsumable)
                {
                    foreach (var product in description.consumableProductList)
                    {
                        configuration.AddProduct(product, ProductType.Consumable);
                    }
                }
                if (description.useNonConsumable)
                {
                    foreach (var product in description.nonConsumableProductList)
                    {
                        configuration.AddProduct(product, ProductType.NonConsumable);
                    }
                }

                if (description.useSubscription)
                {
                    // Every subscription product is registered with the same Google Play
                    // store-specific ID, the configured domain string.
                    IDs ids = new IDs {
                        { this.description.subscriptionProductDomainForGoogle, GooglePlay.Name }
                    };

                    if(ids != null)
                    {
                        foreach (var product in description.subscriptionProductList)
                        {
                            configuration.AddProduct(product, ProductType.Subscription, ids);
                        }
                    }
                }

                // If all three flags are off, Unity IAP never starts and IapUtility.IsInitialized
                // stays false. Every Unity store purchase then ends in the failure notice.
                if (description.useConsumable || description.useNonConsumable || description.useSubscription)
                {
                    UnityPurchasing.Initialize(this, configuration);
                    Debug.Log("<color=green>In App purchase system has been initialized!</color>");
                }
            }
        }

        #region 


        //Override
        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
        {
            // The lists are checked in this order and the first match wins, so an ID that appears
            // in several lists is reported as consumable.
            if (IapUtility.IsProductOfThisType(args, description.consumableProductList))
            {
                IapUtility.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                IapUtility.FireEventAndCleanup(IAPresult.consumable, args.purchasedProduct.definition.id, ref sys.OnPurchaseComplete);
            }
            else if (IapUtility.IsProductOfThisType(args, description.nonConsumableProductList))
            {
                IapUtility.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                IapUtility.FireEventAndCleanup(IAPresult.nonConsumable, args.purchasedProduct.definition.id, ref sys.OnPurchaseComplete);
            }
            else if (IapUtility.IsProductOfThisType(args, description.subscriptionProductList))
            {
                IapUtility.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                IapUtility.FireEventAndCleanup(IAPresult.subscription, args.purchasedProduct.definition.id, ref sys.OnPurchaseComplete);
            }
            else
            {
                IapUtility.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                // An unrecognized product reports failure under the requested ID, not the
                // purchased one.
                IapUtility.FireEventAndCleanup(IAPresult.fail, InAppPurchaseSystem.CurrentlyRequestedProductID, ref sys.OnPurchaseComplete);
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
            return PurchaseProcessingResult.Complete;
        }

        //Override
        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            IapUtility.Log("OnInitialized: PASS");

            // The flag is set before the references are stored. CheckPlayerLocalization also needs
            // the controller, so it waits for both.
            sys.OnInitializeSystem();
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            // Overall Purchasing system, configured with products for this application.
            sys.SetStoreData(controller);
            // Store specific subsystem, for accessing device-specific store features.
            sys.SetStoreExtensionProvider(extensions);
        }

        //Override
        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            IapUtility.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            // The reported ID is CurrentlyRequestedProductID, not the ID of the failed product.
            IapUtility.FireEventAndCleanup(IAPresult.fail, InAppPurchaseSystem.CurrentlyRequestedProductID, ref sys.OnPurchaseComplete);
        }

        //Override
        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            IapUtility.Log("OnInitializeFailed InitializationFailureReason:" + error);
            // This does nothing unless a purchase callback is pending, because FireEventAndCleanup
            // ignores a null callback.
            IapUtility.FireEventAndCleanup(IAPresult.fail, InAppPurchaseSystem.CurrentlyRequestedProductID, ref sys.OnPurchaseComplete);
        }

        #endregion
    }

}
