using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

namespace Fenrinex.NativePlugins.InternalDoNotMessup
{
    /// <summary>
    /// Facebook through the Facebook SDK: log in, link and feed sharing, app requests and Graph
    /// calls. Each callback gets success and, on failure, the error (a cancelled dialog is a failure).
    /// Graph calls log the player in first when needed, with publish rights for posts.
    /// </summary>
    [Serializable]
    public class ScFacebook
    {
        [SerializeField]
        private string shareTitle = "Come and play with me!";

        [SerializeField]
        private string shareDescription = "I am playing this game. Get it and beat my score!";

        private static readonly List<string> readPermissions = new List<string>() { "public_profile", "email", "user_friends" };

        private static readonly List<string> publishPermissions = new List<string>() { "publish_actions" };

        internal ScFacebook() { }

        private static bool Succeeded(IResult result)
        {
            return result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        }

        private static string ErrorOf(IResult result)
        {
            if (result == null) return "no response from Facebook";
            if (result.Cancelled) return "cancelled";
            return result.Error ?? string.Empty;
        }

        /// <summary>
        /// The access token is null when the log in failed.
        /// </summary>
        public void SignIn(Action<bool, string, string> OnSignIn)
        {
            FB.LogInWithReadPermissions(readPermissions, (ILoginResult result) => {
                bool success = Succeeded(result);
                if (OnSignIn != null)
                    OnSignIn(success, success ? string.Empty : ErrorOf(result), success ? result.AccessToken.TokenString : null);
            });
        }

        /// <summary>
        /// Shares the game's own store page.
        /// </summary>
        public void ShareLink(Action<bool, string> OnShare)
        {
            ShareLink(shareTitle, shareDescription, "https://play.google.com/store/apps/details?id=" + Application.identifier, string.Empty, OnShare);
        }

        public void ShareLink(string title, string description, string url, string imageUrl, Action<bool, string> OnShare)
        {
            FB.ShareLink(new Uri(url), title, description, string.IsNullOrEmpty(imageUrl) ? null : new Uri(imageUrl), (IShareResult result) => {
                Answer(result, OnShare);
            });
        }

        public void FeedShare(string title, string caption, string description, string link, string picture, Action<bool, string> OnShare)
        {
            FB.FeedShare(string.Empty, new Uri(link), title, caption, description, string.IsNullOrEmpty(picture) ? null : new Uri(picture), string.Empty, (IShareResult result) => {
                Answer(result, OnShare);
            });
        }

        /// <summary>
        /// A null recipient lets the player pick friends in the dialog; otherwise the request goes to
        /// that one id.
        /// </summary>
        public void AppRequest(AppRequestFilter filter, string to, string message, Action<bool, string> OnRequest)
        {
            // NofilterBasicAppRequest: every friend may be picked.
            IEnumerable<object> filters = null;
            FB.AppRequest(message, to == null ? null : new List<string>() { to }, filters, null, null, string.Empty, string.Empty, (IAppRequestResult result) => {
                Answer(result, OnRequest);
            });
        }

        /// <summary>
        /// The texture is null on failure.
        /// </summary>
        public void GetPlayerProfilePhoto(Action<Texture2D, string> OnGet)
        {
            WithLogin(false, (ok, error) => OnGet?.Invoke(null, error), () => {
                FB.API("/me/picture?type=square&width=128&height=128", HttpMethod.GET, (IGraphResult result) => {
                    bool success = Succeeded(result);
                    if (OnGet != null)
                        OnGet(success ? result.Texture : null, success ? string.Empty : ErrorOf(result));
                });
            });
        }

        public void PostPhoto(Texture2D photo, string message, Action<bool, string> OnPost)
        {
            if (photo == null) {
                OnPost?.Invoke(false, "no photo to post");
                return;
            }
            WithLogin(true, OnPost, () => {
                WWWForm form = new WWWForm();
                form.AddBinaryData("image", photo.EncodeToPNG(), "photo.png");
                form.AddField("message", message);
                FB.API("me/photos", HttpMethod.POST, (IGraphResult result) => Answer(result, OnPost), form);
            });
        }

        public void PostStatus(string status, Action<bool, string> OnPost)
        {
            WithLogin(true, OnPost, () => {
                FB.API("me/feed", HttpMethod.POST, (IGraphResult result) => Answer(result, OnPost), new Dictionary<string, string>() { { "message", status } });
            });
        }

        private static void Answer(IResult result, Action<bool, string> callback)
        {
            if (callback != null)
                callback(Succeeded(result), Succeeded(result) ? string.Empty : ErrorOf(result));
        }

        /// <summary>
        /// Runs the call when the player is logged in with the rights it needs, else logs in first; a
        /// failed log in goes to onFail.
        /// </summary>
        private static void WithLogin(bool publish, Action<bool, string> onFail, Action call)
        {
            List<string> needed = publish ? publishPermissions : readPermissions;
            if (FB.IsLoggedIn && needed.All(p => AccessToken.CurrentAccessToken.Permissions.Contains(p))) {
                call();
                return;
            }
            FacebookDelegate<ILoginResult> onLogin = (ILoginResult result) => {
                if (Succeeded(result))
                    call();
                else if (onFail != null)
                    onFail(false, ErrorOf(result));
            };
            if (publish)
                FB.LogInWithPublishPermissions(needed, onLogin);
            else
                FB.LogInWithReadPermissions(needed, onLogin);
        }
    }
}
