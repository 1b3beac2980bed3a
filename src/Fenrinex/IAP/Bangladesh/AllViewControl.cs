/*
 * Keeps one scene instance in a static field and switches the purchase screens through it.
 * OpenView first deactivates every serialized view group and then activates only the group for the
 * requested view, so groups never add up across calls. UpdateProductSpecificUI writes the chosen
 * product's count and price into shared labels. A reset notification hides everything, sets
 * DefaultView back to RootView and reopens the first screen of the selected payment system. All
 * static members go through the instance set in Awake, so they rely on Awake having run first.
 */
using Fenrinex.IAP.Notifications;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.IAP.Bangladesh
{
    internal class AllViewControl : MonoBehaviour
    {
        /// <summary>
        /// The purpose of this script is to make a control of what to open
        /// when one opens a view. it makes sure that no mix-up in possible.
        /// 
        /// Not to be confused with RootControl which deals with a central core (more about that there).
        /// 
        /// To break it down. AllViewControl will
        /// - control PurchaseView_GP
        /// - OTPView_GP
        /// - PhoneNumInputView_Robi
        /// - PurchasePromptView_Robi
        /// - SMSinstructionView_Robi
        /// </summary>
        private static AllViewControl instance;
        /// <summary>
        /// Each view is an array of GameObjects, so one view can span several objects that are
        /// always switched together.
        /// </summary>
        [SerializeField] private GameObject[] rootViewObjects, purchaseViewObjects_GP, OTP_viewObjects_GP;
        [SerializeField] private GameObject[] phoneNumInputView_Robi, promptView_Robi, smsInstructionView_Robi, bkashWebView;
        /// <summary>
        /// Every label in an array gets the same text, so the same figure can appear on several
        /// screens at once.
        /// </summary>
        [SerializeField] private Text[] gemheartNumberTexts, gemsOrHearsTexts, takaAmountTexts;
        /// <summary>
        /// Set to RootView in Awake, on reset and in ResetScript; the code here only writes it.
        /// </summary>
        internal static ViewType DefaultView { get; set; }
        private void Awake()
        {
            instance = this;
            DefaultView = ViewType.RootView;
        }
        internal static void UpdateProductSpecificUI(string productID)
        {
            // 10 gems for 9.99
            // 25 gems for 19.99
            // 60 gems for 39.99
            string numberOfStuff = string.Empty;
            string stuffConnector = string.Empty;
            string takaAmount = string.Empty;
            stuffConnector = "gems for";
            // Only the two exact IDs are matched; any other string, including an unknown or empty
            // one, falls to the 60 gems for 39.99 case. For "heart_25_prod" the labels read "25",
            // "gems for" and "19.99".
            if(productID == "heart_10_prod")
            {
                numberOfStuff = "10";
                takaAmount = "9.99";
            }
            else if(productID == "heart_25_prod")
            {
                numberOfStuff = "25";
                takaAmount = "19.99";
            }
            else
            {
                numberOfStuff = "60";
                takaAmount = "39.99";
            }
            for(int i = 0; i < instance.gemheartNumberTexts.Length; i++)
            {
                instance.gemheartNumberTexts[i].text = numberOfStuff;
            }
            for(int i = 0; i < instance.gemsOrHearsTexts.Length; i++)
            {
                instance.gemsOrHearsTexts[i].text = stuffConnector;
            }
            for(int i = 0; i < instance.takaAmountTexts.Length; i++)
            {
                instance.takaAmountTexts[i].text = takaAmount;
            }
        }
        private void Start()
        {
            // Registered in Start, after Awake has set the instance the callback uses. If the
            // selected payment system is neither GP nor ROBI, every view stays hidden after the
            // reset.
            Notification.AddListenerOnReset(() =>
            {
                HideView();
                DefaultView = ViewType.RootView;
                if (BangladeshIAPSystem.CurrentlySelectedPaymentSystem == IAPSystemType.GP)
                {
                    OpenView(ViewType.PurchaseView_GP);
                }
                else if(BangladeshIAPSystem.CurrentlySelectedPaymentSystem == IAPSystemType.ROBI)
                {
                    OpenView(ViewType.PhoneNumInputView_Robi);
                }
            });
        }
        internal static void OpenView(ViewType view)
        {
            // Closing everything first means the requested group is the only one this call leaves
            // switched on.
            CloseAll();
            Debug.Log("will open view: " + view);
            // Any ViewType not named in this chain ends up opening the bKash web view group.
            if (view == ViewType.RootView)
                instance.rootViewObjects.SetActiveIAP(true);
            else if (view == ViewType.PurchaseView_GP)
                instance.purchaseViewObjects_GP.SetActiveIAP(true);
            else if (view == ViewType.OTPView_GP)
                instance.OTP_viewObjects_GP.SetActiveIAP(true);
            else if(view == ViewType.PhoneNumInputView_Robi)
                instance.phoneNumInputView_Robi.SetActiveIAP(true);
            else if(view == ViewType.PurchasePromptView_Robi)
                instance.promptView_Robi.SetActiveIAP(true);
            else if(view == ViewType.SMSinstructionView_Robi)
                instance.smsInstructionView_Robi.SetActiveIAP(true);
            else
                instance.bkashWebView.SetActiveIAP(true);
        }
        internal static void HideView() => CloseAll();
        private void ResetScript()
        {
            DefaultView = ViewType.RootView;
        }
        /// <summary>
        /// Passes false to each of the seven groups, including the bKash web view.
        /// </summary>
        private static void CloseAll()
        {
            instance.rootViewObjects.SetActiveIAP(false);
            instance.purchaseViewObjects_GP.SetActiveIAP(false);
            instance.OTP_viewObjects_GP.SetActiveIAP(false);
            instance.phoneNumInputView_Robi.SetActiveIAP(false);
            instance.promptView_Robi.SetActiveIAP(false);
            instance.smsInstructionView_Robi.SetActiveIAP(false);
            instance.bkashWebView.SetActiveIAP(false);
        }
        /// <summary>
        /// Only resets DefaultView to RootView; the open views themselves are not touched.
        /// </summary>
        internal static void ResetAll() => instance.ResetScript();
    }
}
