/*
 * Hosts an embedded web view for the Bkash payment page and turns the page's navigation into a
 * purchase result. InitiateBkashTransaction stores a one-shot callback and loads the URL. Page
 * start and finish events are watched for the server's terminal URL; reaching it, or pressing
 * cancel, hides the view and runs CheckPurchase. CheckPurchase either reports failure at once
 * (cancel) or polls PurchaseServer up to ten times and passes the outcome to the stored callback.
 * After each page load a script defines window.Unity.call so the page can post messages back,
 * which arrive in OnJsLoaded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Fenrinex.IAP.Bangladesh.ServerConnection;
using Fenrinex.IAP.Notifications;

namespace Fenrinex.IAP.Bangladesh.Bkash
{
    public class WebViewCore : MonoBehaviour
    {
        /// <summary>
        /// True between a page-start event and the next finish or error event.
        /// </summary>
        public bool IsItLoading { private set; get; }
        private static WebViewCore instance;

        /// <summary>
        /// Created in Awake on its own new GameObject named "WebViewObject"; the script injected in
        /// LoadWebCOR sends messages to that name.
        /// </summary>
        private WebViewObject webViewObject;

        [SerializeField]
        private int checkPurchaseCount = 10;
        [SerializeField]
        private bool willUseIframe;
        [SerializeField]
        private RectTransform viewArea;
        [SerializeField]
        private float screenTopFactor = 4f;

        [SerializeField]
        private GameObject pageLoader;
        [SerializeField]
        private Canvas canvas;

        [SerializeField]
        private Button cancelBtn;

        /// <summary>
        /// Built from GlobalSettings.PurchaseServerUrl on each read; any page URL containing this
        /// string counts as the end of the payment pages.
        /// </summary>
        private static string terminalUrl => GlobalSettings.PurchaseServerUrl + "/wreckingmad/bkash/ghooriConfirmation";

        /// <summary>
        /// Set by InitiateBkashTransaction and cleared by ResetAll; CheckPurchase invokes it with
        /// ?. so a flow that was reset gets no result.
        /// </summary>
        private Action<bool> bkashPurchaseCallback;

        private void Awake()
        {
            instance = this;

            webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
            // Init has to run before any LoadURL or EvaluateJS on the object, so it happens here
            // in Awake, before a transaction can start.
            InitWebView();

            // RemoveAllListeners drops any listener added from code first, so the cancel handler
            // is registered once. Cancel takes the CloseView path with pressCloseBtn true, which
            // reports failure without asking the server.
            cancelBtn.onClick.RemoveAllListeners();
            cancelBtn.onClick.AddListener(() => {
                CloseView(true);
            });
        }

        private void InitWebView()
        {
            // The delegates route JavaScript messages, load errors, page-finished and page-started
            // events into the handlers below.
            webViewObject.Init(msg => OnJsLoaded(msg),
                               false,
                               string.Empty,
                               error => OnErrorFromWeb(error),
                               null,
                               pageLoaded => OnCompletePageLoading(pageLoaded),
                               true,
                               started => OnStartLoadingPage(started)
            );
        }

        private void OnJsLoaded(string JsResponse)
        {
            Debug.Log("OnJsLoaded-MSG: " + JsResponse);
        }

        private void OnErrorFromWeb(string msg)
        {
            Debug.Log("ErrorHoise-MSG: " + msg);
            IsItLoading = false;
            pageLoader.SetActiveIAP(false);
        }

        private void OnStartLoadingPage(string msg)
        {
            Debug.Log("PageLoadSuruHoise-MSG: " + msg);
            IsItLoading = true;
            pageLoader.SetActiveIAP(true);

            // Matching on start as well as on finish lets the check begin as soon as navigation to
            // the terminal URL begins. CloseView stops all coroutines first, so when both events
            // fire the second call restarts the check and only that one reports.
            if (msg.Contains(terminalUrl))
            {
                CloseView(false);
            }
        }

        private void OnCompletePageLoading(string loadedUrl)
        {
            Debug.Log("PageLoadHoise-MSG: " + loadedUrl);
            IsItLoading = false;
            pageLoader.SetActiveIAP(false);

            if (loadedUrl.Contains(terminalUrl))
            {
                CloseView(false);
            }

            string bridgeScript;

            // Both scripts prefer webkit.messageHandlers.unityControl where it exists.
            // willUseIframe picks the fallback: adding and removing a temporary iframe whose src
            // is 'unity:'+msg, or setting the page's own window.location to that URL.
            if (willUseIframe)
            {
                bridgeScript = @"
                  if (window && window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.unityControl) {
                    window.Unity = {
                      call: function(msg) {
                        window.webkit.messageHandlers.unityControl.postMessage(msg);
                      }
                    }
                  } else {
                    window.Unity = {
                      call: function(msg) {
                        var iframe = document.createElement('IFRAME');
                        iframe.setAttribute('src', 'unity:' + msg);
                        document.documentElement.appendChild(iframe);
                        iframe.parentNode.removeChild(iframe);
                        iframe = null;
                      }
                    }
                  }
                ";
            }
            else
            {
                bridgeScript = @"
                  if (window && window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.unityControl) {
                    window.Unity = {
                      call: function(msg) {
                        window.webkit.messageHandlers.unityControl.postMessage(msg);
                      }
                    }
                  } else {
                    window.Unity = {
                      call: function(msg) {
                        window.location = 'unity:' + msg;
                      }
                    }
                  }
                ";
            }

            webViewObject.EvaluateJS(bridgeScript);
            // Sends the browser user agent through the new bridge; when the bridge works it is
            // routed to OnJsLoaded, which only logs it.
            webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
        }

        internal static void InitiateBkashTransaction(string bkashPurchaseUrl, Action<bool> OnPurchase)
        {
            Debug.LogWarning("let us open url: " + bkashPurchaseUrl);
            // StartCoroutine runs LoadWebCOR up to its yield break right away, so the URL is
            // already loading when the callback is stored. Page events come from the web view
            // after this call returns, so CheckPurchase sees the new callback.
            instance.StartCoroutine(instance.LoadWebCOR(bkashPurchaseUrl));
            instance.bkashPurchaseCallback = OnPurchase;
        }

        private IEnumerator LoadWebCOR(string urlToOpen)
        {
            // The adjusted rect and its edges are only written to the log; the web view's
            // placement comes from SetMargins below.
            Rect viewArea_adjusted = RectTransformUtility.PixelAdjustRect(viewArea, canvas);
            int left = (int)viewArea_adjusted.x;
            int right = left + (int)viewArea_adjusted.width;
            int up = (int)viewArea_adjusted.y;
            int down = (int)viewArea_adjusted.y - (int)viewArea_adjusted.height;
            Debug.LogWarning("will load fetch url: " + urlToOpen);
            Debug.LogWarning("calculated left-" + left + " right-" + right + " top-" + up + " bottom-" + down);
            Debug.LogWarning("frame width: " + viewArea_adjusted.width + " and height: " + viewArea_adjusted.height + " rect x: " + viewArea_adjusted.x + " and rect y: " + viewArea_adjusted.y);
            // The top margin scales with screen height: with Screen.height 1920 and
            // screenTopFactor 4 the view starts 480 px down, with 5 px on the other three sides.
            float topMargin = (Screen.height / screenTopFactor);
            webViewObject.SetMargins(5, (int)(topMargin), 5, 5);
            webViewObject.SetVisibility(true);
            // Only spaces are escaped, as %20; no other characters are changed.
            webViewObject.LoadURL(urlToOpen.Replace(" ", "%20"));

            // Defines window.Unity.call through parent.$ and parent.unityWebView.sendMessage,
            // addressed to 'WebViewObject'. It has an effect only where the parent page provides
            // those objects.
            webViewObject.EvaluateJS(
                "parent.$(function() {" +
                "   window.Unity = {" +
                "       call:function(msg) {" +
                "           parent.unityWebView.sendMessage('WebViewObject', msg)" +
                "       }" +
                "   };" +
                "});");
            yield break;
        }

        private void CloseView(bool pressCloseBtn)
        {
            instance.webViewObject.SetVisibility(false);
            // StopAllCoroutines ends a still-running LoadWebCOR or an earlier CheckPurchase, so at
            // most one check runs at a time.
            instance.StopAllCoroutines();
            instance.StartCoroutine(instance.CheckPurchase(pressCloseBtn));
        }

        IEnumerator CheckPurchase(bool pressCloseBtn)
        {
            bool operationCompleted = false;

            // One frame is skipped before any result, so the callback fires on a frame after
            // CloseView.
            yield return null;

            if (pressCloseBtn)
            {
                bkashPurchaseCallback?.Invoke(false);
            }
            else
            {
                // Up to ten attempts with one frame between them. For example, if the third check
                // reports purchased, the loop stops at i = 2 and the callback gets true; ten false
                // answers give false. Each attempt waits below for its server answer before the
                // next one starts.
                for (int i = 0; i < 10; i++)
                {
                    bool isThisCheckCompleted = false;
                    PurchaseServer.BkashCheckPurchaseFromWebview(purchased => {
                                                                                   isThisCheckCompleted = true;
                                                                                   if(purchased)
                                                                                   {
                                                                                       operationCompleted = true;
                                                                                   }
                                                                               });

                    // Polls once per frame until the server callback sets the flag; an attempt
                    // whose callback never comes keeps the coroutine here until CloseView or
                    // another StopAllCoroutines ends it.
                    while (!isThisCheckCompleted)
                    {
                        yield return null;
                    }

                    if (operationCompleted)
                    {
                        break;
                    }

                    yield return null;
                }

                if (operationCompleted)
                {
                    bkashPurchaseCallback?.Invoke(true);
                }
                else
                {
                    bkashPurchaseCallback?.Invoke(false);
                }
            }
        }

        #region  Back Forward Functionality

        internal static void Back()
        {
            // Navigation is skipped when there is no history in that direction.
            if (instance.webViewObject.CanGoBack())
            {
                instance.webViewObject.GoBack();
            }
        }

        internal static void Forward()
        {
            if (instance.webViewObject.CanGoForward())
            {
                instance.webViewObject.GoForward();
            }
        }

        internal static bool CanGoBack()
        {
            return instance.webViewObject.CanGoBack();
        }

        internal static bool CanGoForward()
        {
            return instance.webViewObject.CanGoForward();
        }

        #endregion

        private void ResetScript()
        {
            // With the callback dropped, a pending CheckPurchase finishes without reporting.
            bkashPurchaseCallback = null;
        }

        internal static void ResetAll()
        {
            instance.ResetScript();
        }
    }
}
