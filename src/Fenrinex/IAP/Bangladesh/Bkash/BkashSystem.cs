/*
 * Holds a pending-view flag for the bKash flow and starts that flow through WebViewControl.
 * ResetAll clears the flag and then resets the view control, the purchase server and the web view.
 */
using Fenrinex.IAP.Bangladesh.ServerConnection;
using UnityEngine;

namespace Fenrinex.IAP.Bangladesh.Bkash
{
    public class BkashSystem
    {
        internal static bool IsThereAnyPendingView { get; set; }

        internal static void ShowPendingView()
        {

        }
        public static void ResetAll()
        {
            IsThereAnyPendingView = false;
            AllViewControl.ResetAll();
            PurchaseServer.ResetAll();
            WebViewControl.ResetAll();
        }
        internal static void OpenBkashFlow()
        {
            WebViewControl.StartBkashFlow();
        }
    }
}
