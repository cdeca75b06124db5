// Stand-in for Android.Webkit of Mono.Android, in place of the renderer: no layout and no JavaScript. A page
// shown is written to the console; http(s) loads go through the WebViewClient, then over HTTP; each load
// reports progress to the WebChromeClient; a meta refresh loads its URL next on the UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
    public enum CacheModes
    {
        Default = -1,
        CacheElseNetwork = 1,
        NoCache = 2
    }

    public class WebSettings
    {
        public bool AllowFileAccess { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; }
        public bool DomStorageEnabled { get; set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;

        /// <summary>
        /// Both settings are ignored here; on Android they turn support for multiple windows and
        /// zoom on or off.
        /// </summary>
        public void SetSupportMultipleWindows(bool support)
        {
        }

        public void SetSupportZoom(bool support)
        {
        }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
    }

    public class WebResourceRequest : IWebResourceRequest
    {
        public WebResourceRequest(string url, bool isForMainFrame)
        {
            Url = Android.Net.Uri.Parse(url);
            IsForMainFrame = isForMainFrame;
        }

        public Android.Net.Uri Url { get; }

        public bool IsForMainFrame { get; }
    }

    public class WebResourceResponse
    {
        public WebResourceResponse(string mimeType, string encoding, Stream data)
        {
            MimeType = mimeType;
            Encoding = encoding;
            Data = data;
        }

        public string MimeType { get; }

        public string Encoding { get; }

        public Stream Data { get; }
    }

    public class WebResourceError
    {
        public WebResourceError(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class JsResult
    {
        public bool IsCancelled { get; private set; }

        public void Cancel()
        {
            IsCancelled = true;
        }
    }

    public class WebViewClient
    {
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request)
        {
            return null;
        }

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return false;
        }
    }

    public class WebChromeClient
    {
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            return false;
        }

        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result)
        {
            return false;
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }

    public class WebHistoryItem
    {
        public WebHistoryItem(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    public class WebBackForwardList : IDisposable
    {
        private readonly List<string> _urls;

        public WebBackForwardList(List<string> urls, int currentIndex)
        {
            _urls = urls;
            CurrentIndex = currentIndex;
        }

        public int CurrentIndex { get; }

        public WebHistoryItem GetItemAtIndex(int index)
        {
            return new WebHistoryItem(_urls[index]);
        }

        public void Dispose()
        {
        }
    }

    public class WebView : View
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly List<(string Url, string Html)> _history = new List<(string Url, string Html)>();
        private int _current = -1;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public ScrollbarStyles ScrollBarStyle { get; set; }

        public WebViewClient WebViewClient { get; private set; } = new WebViewClient();

        public WebChromeClient WebChromeClient { get; private set; } = new WebChromeClient();

        public string Url => _current < 0 ? null : _history[_current].Url;

        public string Html => _current < 0 ? null : _history[_current].Html;

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void SetWebChromeClient(WebChromeClient client)
        {
            WebChromeClient = client;
        }

        public void ClearHistory()
        {
            if (_current < 0)
                return;
            _history.RemoveRange(_current + 1, _history.Count - _current - 1);
            _history.RemoveRange(0, _current);
            _current = 0;
        }

        public WebBackForwardList CopyBackForwardList()
        {
            return new WebBackForwardList(_history.Select(entry => entry.Url).ToList(), _current);
        }

        public void GoBack()
        {
            if (_current <= 0)
                return;
            _current--;
            Print();
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Show(baseUrl, data);
            WebChromeClient.OnProgressChanged(this, 100);
        }

        /// <summary>
        /// Runs the whole load on the calling thread and blocks on the HTTP request before
        /// returning, while Android's LoadUrl returns at once and loads in the background;
        /// javascript: URLs are printed, not run.
        /// </summary>
        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:"))
            {
                Console.WriteLine("script: " + url.Substring("javascript:".Length));
                return;
            }
            WebChromeClient.OnProgressChanged(this, 10);
            if (url == "about:blank")
            {
                Show(url, "");
            }
            else
            {
                var request = new WebResourceRequest(url, true);
                var response = WebViewClient.ShouldInterceptRequest(this, request);
                if (response != null)
                {
                    using (var reader = new StreamReader(response.Data))
                        Show(url, reader.ReadToEnd());
                }
                else
                {
                    string html;
                    try
                    {
                        // A non-success HTTP status also throws here, so it goes to
                        // OnReceivedError and no page is shown; Android shows the server's page
                        // and reports the status through OnReceivedHttpError.
                        html = _http.GetStringAsync(url).Result;
                    }
                    catch (Exception e)
                    {
                        WebViewClient.OnReceivedError(this, request, new WebResourceError(e.GetBaseException().Message));
                        html = null;
                    }
                    if (html != null)
                        Show(url, html);
                }
            }
            WebChromeClient.OnProgressChanged(this, 100);
        }

        public WebView OpenWindow()
        {
            WebView opened = null;
            var message = new Message(m => opened = ((WebViewTransport)m.Obj).WebView) { Obj = new WebViewTransport() };
            WebChromeClient.OnCreateWindow(this, false, true, message);
            return opened;
        }

        private void Show(string url, string html)
        {
            _history.RemoveRange(_current + 1, _history.Count - _current - 1);
            _history.Add((url, html));
            _current++;
            Print();
            // The refresh delay is ignored here: the URL is queued right away, while a browser
            // waits the stated number of seconds.
            var refresh = Regex.Match(html, "http-equiv=\"refresh\" content=\"\\d+;\\s*url=([^\"]*)\"", RegexOptions.IgnoreCase);
            if (refresh.Success)
                Looper.Post(() => LoadUrl(refresh.Groups[1].Value));
        }

        private void Print()
        {
            var text = Regex.Replace(Regex.Replace(Html, @"<(head|script|style)[^>]*>.*?</\1>|<[^>]*>", " ", RegexOptions.Singleline), @"\s+", " ").Trim();
            Console.WriteLine("page " + Url + ": " + (text.Length > 120 ? text.Substring(0, 120) + "..." : text));
        }

        public class WebViewTransport
        {
            public WebView WebView { get; set; }
        }
    }
}
