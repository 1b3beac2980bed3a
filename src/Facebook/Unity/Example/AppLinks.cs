/*
 * Offers a button that fetches the app link through the Facebook SDK, and on mobile a second one
 * for deferred app link data.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Get App Link"))
            {
                FB.GetAppLink(HandleResult);
            }

            // The deferred-link button is drawn only when Constants.IsMobile is true.
            if (Constants.IsMobile)
            {
                if (Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(HandleResult);
                }
            }
        }
    }
}
