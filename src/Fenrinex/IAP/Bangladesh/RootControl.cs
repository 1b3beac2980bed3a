/*
 * Root menu for choosing a payment flow. Awake stores the static instance, clears the Robi pending
 * flag and wires the buttons. Each flow button opens that system's flow, records it with
 * SetSystem, and reports a click analytics event labelled from the current product ID and origin.
 * Cross hides the root objects and signals failure. ResetAll resets every RootControl found, each
 * payment subsystem and both notification types, and then hides all views.
 */
namespace Fenrinex.IAP.Bangladesh
{
    using UnityEngine;
    using UnityEngine.UI;

    using Robi;
    using GP;
    using Fenrinex.IAP.Notifications;
    using Fenrinex.IAP.Bangladesh.Bkash;
    using Fenrinex.IAP.Bangladesh.ServerConnection;
    using Fenrinex.IAP.Bangladesh.TransactionManagement;

    internal class RootControl : MonoBehaviour
    {
        static RootControl instance;

        [SerializeField] GameObject[] rootViewObjects = null;

        [SerializeField] Button robiFlowBtn = null;
        [SerializeField] Button GP_flowBtn = null;
        [SerializeField] Button bkashFlowBtn = null;
        [SerializeField] Button crossBtn = null;

        /// <summary>
        /// Only the GP OTP state counts as pending; the Robi flag is not consulted here or in
        /// ShowPendingView.
        /// </summary>
        internal static bool IsAnyViewPending
        {
            get
            {
                return GPSystem.IsOTPViewPending;
            }
        }

        private void Awake()
        {
            instance = this;
            // The Robi pending flag starts as false each time a root control wakes.
            RobiSystem.IsThereAnyPendingView = false;
            robiFlowBtn.onClick.RemoveAllListeners();
            robiFlowBtn.onClick.AddListener(() =>
            {
                OpenRobiFlow();
               
            });

            GP_flowBtn.onClick.RemoveAllListeners();
            GP_flowBtn.onClick.AddListener(() =>
            {
                OpenGPFlow();

            });

            bkashFlowBtn.onClick.RemoveAllListeners();
            bkashFlowBtn.onClick.AddListener(() =>
            {
                OpenBkasFlow();
                
            });
            crossBtn.onClick.RemoveAllListeners();
            crossBtn.onClick.AddListener(() =>
            {
                // Hides every root view object in the array before the flow is reported closed.
                rootViewObjects.SetActiveIAP(false);
                BangladeshIAPSystem.SignalCompletion(false, Reason.Root_View_Closed.ToString(), true);
            });
        }

        internal static void ShowPendingView()
        {
            if (GPSystem.IsOTPViewPending)
            {
                GPSystem.ShowPendingOTPView();
            }
        }

        internal static void OpenRootView()
        {
            // Relies on Awake having set instance, so a RootControl must have woken before
            // PhoneNumberView's back button is used.
            instance.rootViewObjects.SetActiveIAP(true);
        }

        private void OpenRobiFlow()
        {
            RobiSystem.OpenRobiFlow();


            // The flow's view is opened first and the active system is recorded afterwards, in the
            // same order in all three handlers.
            BangladeshIAPSystem.SetSystem(IAPSystemType.ROBI);

            // The analytics label comes from the product currently requested and its origin, so
            // these must be set before the root view is used.
            IAP_Deshi_SuccessOrClick_Label label = IapUtility.GetAnalyticsLabelFor(InAppPurchaseSystem.CurrentlyRequestedProductID, InAppPurchaseSystem.CurrentlySelectedProductsOrigin);
            CyneDorAnalyticsHandler.ReportIAP_Deshi_SuccessOrClick(IAP_Deshi_Category.ROBI, IAP_Deshi_Action.Click, label);
        }

        private void OpenGPFlow()
        {
            GPSystem.OpenGPFlow();

            BangladeshIAPSystem.SetSystem(IAPSystemType.GP);
            IAP_Deshi_SuccessOrClick_Label label = IapUtility.GetAnalyticsLabelFor(InAppPurchaseSystem.CurrentlyRequestedProductID, InAppPurchaseSystem.CurrentlySelectedProductsOrigin);
            CyneDorAnalyticsHandler.ReportIAP_Deshi_SuccessOrClick(IAP_Deshi_Category.GP, IAP_Deshi_Action.Click, label);
        }

        private void OpenBkasFlow()
        {
            BkashSystem.OpenBkashFlow();

            BangladeshIAPSystem.SetSystem(IAPSystemType.BKASH);
            IAP_Deshi_SuccessOrClick_Label label = IapUtility.GetAnalyticsLabelFor(InAppPurchaseSystem.CurrentlyRequestedProductID, InAppPurchaseSystem.CurrentlySelectedProductsOrigin);
            CyneDorAnalyticsHandler.ReportIAP_Deshi_SuccessOrClick(IAP_Deshi_Category.BKASH, IAP_Deshi_Action.Click, label);
        }

        private void ResetScript()
        {
            
        }

        internal static void ResetAll()
        {
            // FindObjectsOfType returns only active objects by default, so inactive RootControls
            // are skipped.
            RootControl[] everyRoot = FindObjectsOfType<RootControl>();

            for (int i = 0; i < everyRoot.Length; i++)
            {
                everyRoot[i].ResetScript();
            }

            GPSystem.ResetAll();
            RobiSystem.ResetAll();
            BkashSystem.ResetAll();
            Notification.ResetAll();
            NotificationBangla.ResetAll();

            Debug.Log("will hide all view");
            // Views are hidden last, after every subsystem and notification has been reset.
            AllViewControl.HideView();
        }
    }
}
