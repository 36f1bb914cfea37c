// Stand-in for the Android device's web view and cookie store, replacing Mono.Android's
// Android.Webkit (no Android runtime exists here). No network: loading a URL only walks the
// navigation callbacks and the history, and scripts are kept instead of run.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings
    {
        public string UserAgentString { get; set; }
    }

    public class WebViewClient
    {
        /// <summary>
        /// True stops the load.
        /// </summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : View
    {
        readonly List<string> _history = new List<string>();
        int _index = -1;

        public WebView(Context context) : base(context)
        {
        }

        public static bool WebContentsDebuggingEnabled { get; private set; }

        public static void SetWebContentsDebuggingEnabled(bool enabled) => WebContentsDebuggingEnabled = enabled;

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; set; } = new WebViewClient();
        public string Url => _index < 0 ? null : _history[_index];

        /// <summary>
        /// The scripts evaluated in this view, in order.
        /// </summary>
        public List<string> EvaluatedScripts { get; } = new List<string>();

        internal bool AcceptsThirdPartyCookies { get; set; }

        /// <summary>
        /// Loads a URL, as a tapped link does too.
        /// </summary>
        public void LoadUrl(string url)
        {
            if (WebViewClient.ShouldOverrideUrlLoading(this, url))
                return;

            _history.RemoveRange(_index + 1, _history.Count - _index - 1);
            _history.Add(url);
            _index++;
            WebViewClient.OnPageFinished(this, url);
        }

        public bool CanGoBack() => _index > 0;

        public void GoBack()
        {
            if (!CanGoBack())
                return;

            _index--;
            WebViewClient.OnPageFinished(this, Url);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            EvaluatedScripts.Add(script);
            resultCallback?.OnReceiveValue(new Java.Lang.String("null"));
        }
    }

    /// <summary>
    /// A cookie jar per host, kept in memory.
    /// </summary>
    public class CookieManager
    {
        readonly Dictionary<string, Dictionary<string, string>> _jar = new Dictionary<string, Dictionary<string, string>>();
        bool _acceptCookie;

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptCookie(bool accept) => _acceptCookie = accept;

        public bool AcceptCookie() => _acceptCookie;

        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) => webview.AcceptsThirdPartyCookies = accept;

        public bool AcceptThirdPartyCookies(WebView webview) => webview.AcceptsThirdPartyCookies;

        /// <summary>
        /// "a=1; b=2", or null when the host has none.
        /// </summary>
        public string GetCookie(string url)
        {
            return _jar.TryGetValue(new Uri(url).Host, out var cookies) && cookies.Count > 0
                ? string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value))
                : null;
        }

        /// <summary>
        /// "name=value" with optional attributes; an expires date in the past removes the cookie.
        /// </summary>
        public void SetCookie(string url, string value)
        {
            var parts = value.Split(';').Select(p => p.Trim().Split(new[] { '=' }, 2)).ToList();
            var host = new Uri(url).Host;
            if (!_jar.TryGetValue(host, out var cookies))
                _jar[host] = cookies = new Dictionary<string, string>();

            var expires = parts.Skip(1).FirstOrDefault(p => p[0].Equals("expires", StringComparison.OrdinalIgnoreCase) && p.Length > 1);
            if (expires != null && DateTimeOffset.TryParse(expires[1], out var date) && date < DateTimeOffset.UtcNow)
                cookies.Remove(parts[0][0]);
            else
                cookies[parts[0][0]] = parts[0].Length > 1 ? parts[0][1] : "";
        }

        /// <summary>
        /// The jar lives in memory only, so there is nothing to write.
        /// </summary>
        public void Flush()
        {
        }
    }
}
