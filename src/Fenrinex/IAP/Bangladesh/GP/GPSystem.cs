/*
 * Static entry points for the GP purchase. OpenGPFlow shows the purchase view, IsOTPViewPending
 * reads whether the default view was left on the OTP view, and ResetAll resets the view, timer,
 * server and UI controllers in one call.
 */
using Fenrinex.IAP.Bangladesh.Bkash;
using Fenrinex.IAP.Bangladesh.ServerConnection;
using UnityEngine;

namespace Fenrinex.IAP.Bangladesh.GP
{
    public class GPSystem : MonoBehaviour
    {
        internal static bool IsOTPViewPending => AllViewControl.DefaultView == ViewType.OTPView_GP;

        internal static void ShowPendingOTPView()
        {
            AllViewControl.OpenView(ViewType.OTPView_GP);
        }

        internal static void ResetAll()
        {
            AllViewControl.ResetAll();
            TimerControl.ResetAll();
            PurchaseServer.ResetAll();

            PurchaseViewControl.ResetAll();
            OTP_ViewControl.ResetAll();

            GPSystemUILinker.ResetAll();
        }

        internal static void OpenGPFlow()
        {
            AllViewControl.OpenView(ViewType.PurchaseView_GP);
        }
    }
}
