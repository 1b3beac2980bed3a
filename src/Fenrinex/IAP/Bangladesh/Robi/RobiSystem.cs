/*
 * Static entry point for this flow. OpenRobiFlow opens the phone number view, and ResetAll clears
 * the pending flag and resets view control, the purchase server and each view.
 */
namespace Fenrinex.IAP.Bangladesh.Robi
{
    using Fenrinex.IAP.Bangladesh.ServerConnection;

    public class RobiSystem
    {
        public static void ShowPendingView()
        {
        }

        //Property
        public static bool IsThereAnyPendingView { get; set; }

        /// <summary>
        /// PhoneNumberView and InstructionView must have run Awake, because their ResetAll methods
        /// use their static instance.
        /// </summary>
        public static void ResetAll()
        {
            IsThereAnyPendingView = false;
            AllViewControl.ResetAll();
            PurchaseServer.ResetAll();
            PhoneNumberView.ResetAll();
            PromptView.ResetAll();
            InstructionView.ResetAll();
        }

        internal static void OpenRobiFlow()
        {
            AllViewControl.OpenView(ViewType.PhoneNumInputView_Robi);
        }
    }
}
