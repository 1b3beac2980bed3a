using Fenrinex.IAP.Bangladesh.Bkash;
using Fenrinex.IAP.Notifications;
using UnityEngine;

namespace Fenrinex.IAP.Bangladesh
{
    public class BangladeshIAPSystem
    {
        internal static string CurrentlySelectedProductID
        {
            get; private set;
        }
        public static IAPSystemType CurrentlySelectedPaymentSystem { get; private set; }
        public static bool AreWeWithinFlow
        {
            get; private set;
        }
        static OnPurchase purchaseCallback = null;
        /// <summary>
        /// If you need to set the IAPSystemType manually prior to opening
        /// the payment system, then set it here.
        /// </summary>
        /// <param name="sys"></param>
        public static void SetSystem(IAPSystemType sys)
        {
            CurrentlySelectedPaymentSystem = sys;
        }
        /// <summary>
        /// Where everything begins.
        /// </summary>
        /// <param name="productID">The product ID</param>
        /// <param name="onPurchase">Callback on either successful or failed purchase.</param>
        public static void OpenSystem(string productID, OnPurchase onPurchase)
        {
            // This is set before the pending check, so the flow counts as active even when only a
            // pending view is shown.
            AreWeWithinFlow = true;
            purchaseCallback = onPurchase;
            // A pending view takes priority over the new request. The callback is still replaced,
            // but the product ID and the price labels stay as they were from the earlier product.
            if (RootControl.IsAnyViewPending)
            {
                RootControl.ShowPendingView();
                return;
            }
            AllViewControl.UpdateProductSpecificUI(productID);
            CurrentlySelectedProductID = productID;
            RootControl.OpenRootView();
        }
        internal static void InitSystem()
        {
            purchaseCallback = null;
        }
        /// <summary>
        /// Attempt call upon app start to show any pending purchase window. There can be pending windows when
        /// using Robi system. Use this within Onstart()
        /// </summary>
        public static void TryOpenPendingViewIfApplicable()
        {
            if(RootControl.IsAnyViewPending)
            {
                Debug.Log("let us open pending otp view");
                RootControl.ShowPendingView();
                AreWeWithinFlow = true;
            }
        }
        /// <summary>
        /// Call if either success or failure happened.
        /// 
        /// This function does a few things:
        /// - analytics get reported and, on failure without anything pending, all custom UI gets hidden
        /// - if a purchase callback was requested via OpenSystem
        ///   then that callback gets called with inside values.
        /// </summary>
        /// <param name="success">whether the purchase succeeded</param>
        /// <param name="failureReasonForAnalytics">send "cancelled" for cancelled purchases</param>
        internal static void SignalCompletion(bool success, string failureReasonForAnalytics, bool hasAnyPending = false)
        {
            // The flow ends on every outcome, including a pending failure whose view may still be
            // open.
            AreWeWithinFlow = false;
            if(success)
            {
                IAP_Deshi_Category cat = IapUtility.GetCategoryFromPaymentSystem(BangladeshIAPSystem.CurrentlySelectedPaymentSystem);
                IAP_Deshi_SuccessOrClick_Label successOrClickLabel = IapUtility.GetAnalyticsLabelFor(InAppPurchaseSystem.CurrentlyRequestedProductID,
                                                                                                     InAppPurchaseSystem.CurrentlySelectedProductsOrigin);
                CyneDorAnalyticsHandler.ReportIAP_Deshi_SuccessOrClick(cat, IAP_Deshi_Action.Success, successOrClickLabel);
            }
            else if(!success && hasAnyPending)
            {
                // no-op
            }
            else
            {
                // A null or empty reason skips the failure report but still hides the UI. Pass
                // "cancelled" for cancellations so they are counted.
                if (!string.IsNullOrEmpty(failureReasonForAnalytics))
                {
                    IAP_Deshi_Category cat = IapUtility.GetCategoryFromPaymentSystem(BangladeshIAPSystem.CurrentlySelectedPaymentSystem);
                    IAP_Deshi_SuccessOrClick_Label successOrClickLabel = IapUtility.GetAnalyticsLabelFor(InAppPurchaseSystem.CurrentlyRequestedProductID,
                                                                                                         InAppPurchaseSystem.CurrentlySelectedProductsOrigin);
                    CyneDorAnalyticsHandler.ReportIAP_Deshi_Failure(cat, IAP_Deshi_Action.Failure, failureReasonForAnalytics);
                }
                // reset the default last view so that if we come back, it is to start
                AllViewControl.DefaultView = ViewType.RootView;
                AllViewControl.HideView();
            }
            // call callback
            if(purchaseCallback != null)
                purchaseCallback(success, CurrentlySelectedProductID);
            // Pending state is reset only when nothing is pending, so a pending Robi view can be
            // reopened later through TryOpenPendingViewIfApplicable.
            if(!hasAnyPending)
                RootControl.ResetAll();
            // The callback is cleared so it fires at most once per OpenSystem. A later completion
            // does nothing unless OpenSystem sets a new one.
            purchaseCallback = null;
        }
    }
}
