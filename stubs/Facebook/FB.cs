// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB.Init, log in, share, feed, app requests, the Graph API
// paths the game's wrapper uses, access-token refresh, app links and canvas payments. Everything is answered from a
// local user on this machine, app links from the link that opened the app (APP_LINK); nothing is sent anywhere.
// Dialogs succeed unless a test makes the next one fail (FacebookStandIn.FailNextDialog); payments answer unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }

    public interface IAccessTokenRefreshResult : IResult { AccessToken AccessToken { get; } }

    public interface IShareResult : IResult { string PostId { get; } }

    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    public interface IAppLinkResult : IResult { string Url { get; } }

    public interface IPayResult : IResult { }

    internal class Result : ILoginResult, IAccessTokenRefreshResult, IShareResult, IAppRequestResult, IGraphResult, IAppLinkResult, IPayResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult => Error != null ? "" : JsonConvert.SerializeObject(ResultDictionary);
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
        public Texture2D Texture { get; set; }
        public string Url { get; set; }

        internal static Result Failed(string error) => new Result { Error = error };

        internal static Result Of(params (string key, object value)[] values) =>
            new Result { ResultDictionary = values.ToDictionary(v => v.key, v => v.value) };
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public DateTime ExpirationTime { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class Constants
    {
        /// <summary>
        /// Fixed at true in this stub; the Facebook SDK reports true only on Android and iOS.
        /// </summary>
        public static bool IsMobile => true;
    }

    /// <summary>The stand-in's local state: the user on this machine, the tokens issued, the test's hook.</summary>
    public static class FacebookStandIn
    {
        public static readonly string UserId = "10" + string.Concat(SystemInfo.deviceUniqueIdentifier.Where(char.IsDigit).Concat("0000000000000")).Substring(0, 13);
        public static string FirstName = Environment.UserName.Length > 0 ? char.ToUpperInvariant(Environment.UserName[0]) + Environment.UserName.Substring(1) : "Player";
        internal static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        static string nextFailure;
        static bool failNext;
        static int serial;

        /// <summary>For a test: the next dialog (log in, share, feed, app request) fails with this error, or is
        /// cancelled by the user when the error is null.</summary>
        public static void FailNextDialog(string error)
        {
            failNext = true;
            nextFailure = error;
        }

        /// <summary>The Facebook user a token was issued to, or null for a token this stand-in never issued.</summary>
        public static string UserOfToken(string token) => token != null && tokens.TryGetValue(token, out string user) ? user : null;

        internal static int Next() => ++serial;

        /// <summary>Runs a dialog: a failure the test asked for, else the answer.</summary>
        internal static void Dialog<T>(string what, FacebookDelegate<T> callback, Func<Result> answer) where T : class, IResult
        {
            Result r;
            if (!FB.IsInitialized) r = Result.Failed("FB.Init has not been called");
            else if (failNext)
            {
                failNext = false;
                r = nextFailure == null ? new Result { Cancelled = true } : Result.Failed(nextFailure);
                nextFailure = null;
            }
            else r = answer();
            Debug.Log("FB " + what + ": " + (r.Error != null ? "error " + r.Error : r.Cancelled ? "cancelled" : "ok " + r.RawResult));
            // The callback runs at once, inside the call, whereas the SDK answers its dialogs
            // later.
            callback?.Invoke(r as T);
        }

        internal static AccessToken Issue(IEnumerable<string> permissions)
        {
            var token = new AccessToken
            {
                TokenString = "EAA" + Guid.NewGuid().ToString("N"),
                UserId = UserId,
                ExpirationTime = DateTime.Now.AddDays(60),
                Permissions = permissions.ToList(),
            };
            tokens[token.TokenString] = UserId;
            return AccessToken.CurrentAccessToken = token;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>No session is cached on this machine: every start is logged out.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // onHideUnity is ignored in this stub, while the SDK calls it when its web dialogs
            // hide or show the game.
            IsInitialized = true;
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB.Init done");
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            FacebookStandIn.Dialog("log in", callback, () =>
            {
                // Every permission asked for is granted at once and added to those already held,
                // with no dialog, unlike the SDK, where the player may decline.
                var granted = (AccessToken.CurrentAccessToken?.Permissions ?? new string[0]).Union(permissions ?? new string[0]);
                AccessToken token = FacebookStandIn.Issue(granted);
                var r = Result.Of(("user_id", token.UserId), ("access_token", token.TokenString), ("permissions", string.Join(",", granted)));
                r.AccessToken = token;
                return r;
            });

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) =>
            FacebookStandIn.Dialog("share link " + contentURL + " \"" + contentTitle + "\"", callback, () =>
                contentURL == null ? Result.Failed("no link to share") : Post());

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null) =>
            FacebookStandIn.Dialog("feed share " + link + " \"" + linkName + "\"", callback, () =>
                link == null && string.IsNullOrEmpty(mediaSource) ? Result.Failed("nothing to share") : Post());

        static Result Post()
        {
            string id = FacebookStandIn.UserId + "_" + FacebookStandIn.Next();
            var r = Result.Of(("id", id), ("posted", true));
            r.PostId = id;
            return r;
        }

        /// <summary>With no recipients the player picks friends in the dialog; recipient ids must not be empty.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            FacebookStandIn.Dialog("app request \"" + message + "\" to " + (to == null ? "friends picked in the dialog" : string.Join(",", to)), callback, () =>
            {
                if (string.IsNullOrEmpty(message)) return Result.Failed("an app request needs a message");
                if (to != null && (!to.Any() || to.Any(string.IsNullOrWhiteSpace))) return Result.Failed("invalid recipient id");
                string request = "req_" + FacebookStandIn.Next();
                var r = Result.Of(("request", request), ("to", to == null ? "" : string.Join(",", to)));
                r.RequestID = request;
                r.To = to?.ToList() ?? new List<string>();
                return r;
            });

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
            Graph(query, method, callback, formData ?? new Dictionary<string, string>(), null);

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
            Graph(query, method, callback, formData.fields, formData.binary);

        /// <summary>The Graph paths the game uses, for the logged-in user: me (fields id, name, first_name), me/picture,
        /// and posts to me/feed (a message) and me/photos (an image), which need publish_actions.</summary>
        static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> form, IDictionary<string, byte[]> files)
        {
            string[] parts = query.TrimStart('/').Split('?');
            var args = (parts.Length > 1 ? parts[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Split('=')).ToDictionary(a => a[0], a => a.Length > 1 ? Uri.UnescapeDataString(a[1]) : "");
            string path = parts[0];
            AccessToken token = AccessToken.CurrentAccessToken;
            Result r;
            if (!IsInitialized) r = Result.Failed("FB.Init has not been called");
            else if (token == null) r = Result.Failed("An active access token must be used to query information about the current user.");
            else if (method == HttpMethod.GET && path == "me")
            {
                var me = new Dictionary<string, object> { ["id"] = token.UserId, ["first_name"] = FacebookStandIn.FirstName, ["name"] = FacebookStandIn.FirstName };
                var fields = args.TryGetValue("fields", out string f) ? f.Split(',') : new[] { "id", "name" };
                r = new Result { ResultDictionary = fields.Where(me.ContainsKey).ToDictionary(k => k, k => me[k]) };
            }
            else if (method == HttpMethod.GET && path == "me/picture")
            {
                int w = args.TryGetValue("width", out string ws) ? int.Parse(ws) : 50, h = args.TryGetValue("height", out string hs) ? int.Parse(hs) : 50;
                r = Result.Of(("width", w), ("height", h));
                r.Texture = new Texture2D(w, h) { name = "picture of " + token.UserId };
            }
            else if (method == HttpMethod.POST && (path == "me/feed" || path == "me/photos"))
            {
                if (!token.Permissions.Contains("publish_actions")) r = Result.Failed("(#200) The user hasn't authorized the application to perform this action");
                else if (path == "me/feed" && string.IsNullOrWhiteSpace(form.TryGetValue("message", out string m) ? m : null) && !form.ContainsKey("link")) r = Result.Failed("(#100) Missing message or attachment");
                else if (path == "me/photos" && (files == null || !files.Values.Any(b => b != null && b.Length > 0))) r = Result.Failed("(#324) Requires upload file");
                else r = Post();
            }
            else r = Result.Failed("Unsupported " + method + " request: " + query);
            Debug.Log("FB.API " + method + " " + query + ": " + (r.Error ?? r.RawResult));
            callback?.Invoke(r);
        }

        /// <summary>The link this app was opened with (Application.absoluteURL), empty when none.</summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Result r = IsInitialized ? Result.Of(("url", Application.absoluteURL), ("did_complete", true)) : Result.Failed("FB.Init has not been called");
            r.Url = Application.absoluteURL;
            callback?.Invoke(r);
        }

        public static class Mobile
        {
            /// <summary>A new token for the logged-in user, with the same permissions and a new expiry.</summary>
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                AccessToken old = AccessToken.CurrentAccessToken;
                Result r;
                if (!IsInitialized) r = Result.Failed("FB.Init has not been called");
                else if (old == null) r = Result.Failed("No current access token to refresh: log in first");
                else
                {
                    AccessToken token = FacebookStandIn.Issue(old.Permissions);
                    r = Result.Of(("access_token", token.TokenString), ("expiration_timestamp", token.ExpirationTime.ToString("o")));
                    r.AccessToken = token;
                }
                callback?.Invoke(r);
            }

            /// <summary>The link that led to the app's install: here the link that opened it, empty when none.</summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Result r = IsInitialized ? Result.Of(("url", Application.absoluteURL), ("did_complete", true)) : Result.Failed("FB.Init has not been called");
                r.Url = Application.absoluteURL;
                callback?.Invoke(r);
            }
        }

        public static class Canvas
        {
            /// <summary>Billing: every payment answers unpaid.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Result r = string.IsNullOrEmpty(product) ? Result.Failed("No product given") : Result.Failed("Payment of " + quantity + " x " + product + " not completed: unpaid");
                Debug.Log("FB.Canvas.Pay " + action + " " + product + ": " + r.Error);
                callback?.Invoke(r);
            }
        }
    }
}
