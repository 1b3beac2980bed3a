// Stand-in for the embedded web view plugin (WebViewObject). Nothing is drawn: LoadURL fetches the page
// with HTTP GET, one hop a frame, following redirects, and reports each started URL (started) and the
// loaded one (ld); failures go to err, HTTP error codes to httpErr. Only addresses on this machine are
// reached. Keeps a history for back and forward; EvaluateJS, SetMargins and SetVisibility are recorded.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(10) };

    Action<string> onError, onHttpError, onLoaded, onStarted;
    readonly List<string> history = new List<string>();
    int current = -1;
    string nextHop;
    bool addToHistory;

    public bool visibility { get; private set; }
    public (int left, int top, int right, int bottom) margins { get; private set; }
    public List<string> evaluatedJS { get; } = new List<string>();

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null,
                     Action<string> httpErr = null, Action<string> ld = null, bool enableWKWebView = false,
                     Action<string> started = null)
    {
        onError = err;
        onHttpError = httpErr;
        onLoaded = ld;
        onStarted = started;
    }

    public void LoadURL(string url) { Navigate(url, true); }

    public void EvaluateJS(string js) { evaluatedJS.Add(js); }

    public void SetMargins(int left, int top, int right, int bottom, bool relative = false)
    {
        margins = (left, top, right, bottom);
    }

    public void SetVisibility(bool v) { visibility = v; }


    public bool CanGoBack() { return current > 0; }

    public bool CanGoForward() { return current < history.Count - 1; }

    public void GoBack()
    {
        if (CanGoBack()) { current--; Navigate(history[current], false); }
    }

    public void GoForward()
    {
        if (CanGoForward()) { current++; Navigate(history[current], false); }
    }

    void Navigate(string url, bool record)
    {
        nextHop = url;
        addToHistory = record;
    }

    void Update()
    {
        if (nextHop == null) return;
        string hop = nextHop;
        nextHop = null;
        onStarted?.Invoke(hop);
        if (nextHop != null) return; // the started callback navigated elsewhere
        Uri uri;
        if (!Uri.TryCreate(hop, UriKind.Absolute, out uri) || !uri.IsLoopback)
        {
            onError?.Invoke("cannot reach " + hop + " (only this machine is reachable)");
            return;
        }
        HttpResponseMessage response;
        try
        {
            response = client.Send(new HttpRequestMessage(HttpMethod.Get, uri));
        }
        catch (Exception e)
        {
            onError?.Invoke(e.Message);
            return;
        }
        int code = (int)response.StatusCode;
        if (code >= 300 && code < 400 && response.Headers.Location != null)
        {
            nextHop = new Uri(uri, response.Headers.Location).ToString();
            return;
        }
        if (code >= 400) onHttpError?.Invoke(code.ToString());
        if (addToHistory)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(hop);
            current = history.Count - 1;
        }
        onLoaded?.Invoke(hop);
    }
}
