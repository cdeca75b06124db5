/*
 * Intercepts WebView requests and serves them from files in the activity's cache directory,
 * downloading them with a WebClient that sends the app's user agent. Each intercepted URL maps to
 * a cache file name. A download writes the body plus a sidecar ".ctype" file holding the
 * Content-Type header, and GetResponseFromFile rebuilds a WebResourceResponse from that pair. In
 * URL mode nothing is intercepted. Main-frame load errors are replaced by the activity's error
 * page, with the failed URL filled in.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Webkit;
using Android.Widget;

namespace com.tortavex
{
    public class MainWebViewClient : WebViewClient
    {
        private readonly TilesActivity _activity;

        public static string Md5(string[] inp)
        {
            // A null array hashes as the empty string. Items are joined with CRLF, so {"a","b"}
            // hashes "a\r\nb".
            return Md5(string.Join("\r\n", inp ?? new string[0]));
        }

        public static string Md5(string inp)
        {
            return Md5(Encoding.UTF8.GetBytes(inp ?? ""));
        }

        public static string Md5(byte[] bytes)
        {
            if (bytes == null) return null;
            var hash = new MD5CryptoServiceProvider().ComputeHash(bytes);
            var sb = new StringBuilder();
            foreach (var @byte in hash)
                sb.AppendFormat(@"{0:x2}", @byte);
            return sb.ToString();
        }

        private string GetFileNameForCacheFromUrl(string url)
        {
            var fn = new Uri(url).PathAndQuery.Replace("/", "_").Replace("?", "_").Replace("&", "_");
            if (fn.Length > 100)
                fn = Md5(url);

            return Path.Combine(_activity.CacheDir.AbsolutePath, fn);
        }

        private bool SafeDownloadFile(string url, string fn)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers.Add(HttpRequestHeader.UserAgent, MainApp.GetUserAgentString());
                    var bytes = client.DownloadData(url);
                    File.WriteAllBytes(fn, bytes);
                    File.WriteAllText(fn + ".ctype", client.ResponseHeaders["Content-Type"]);
                }
                return true;
            }
            catch
            {
                // Any exception gives false. If the download itself failed, nothing was written,
                // so an earlier cached copy stays usable.
                return false;
            }
        }

        private WebResourceResponse GetResponseFromFile(string fn)
        {
            var ctype = File.Exists(fn + ".ctype") ? File.ReadAllText(fn + ".ctype") : "text/html";
            if (ctype.Contains(";"))
                ctype = ctype.Remove(ctype.IndexOf(";", StringComparison.Ordinal));
            return new WebResourceResponse(
                ctype,
                "UTF-8", 
                File.OpenRead(fn)
                );
        }

        public MainWebViewClient(TilesActivity activity)
        {
            _activity = activity;
        }

        public override WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request)
        {
            if (MainApp.AppType == AppType.URL)
                return base.ShouldInterceptRequest(view, request);

            var url = request.Url.ToString();

            if (url.ToLower().Contains("data/getconfig"))
            {
                var cfg = Path.Combine(_activity.CacheDir.AbsolutePath, "Config");
                if (File.Exists(cfg))
                {
                    return new WebResourceResponse(
                        "application/json",
                        "UTF-8",
                        File.OpenRead(cfg)
                    );
                }
            }

            if (url.StartsWith(@"https://api.vk.com/"))
            {
                // API calls are network-first: they are always re-downloaded, and the old file is
                // served only when the download fails.
                var fn = GetFileNameForCacheFromUrl(url);
                if (!SafeDownloadFile(url, fn))
                    Log.Info("Cache", "API " + url + " not downloaded");
                if (File.Exists(fn))
                    return GetResponseFromFile(fn);
            }

            if (TilesActivity.PermanentContent.Any(part => url.IndexOf(part, StringComparison.InvariantCultureIgnoreCase) != -1))
            {
                var fn = GetFileNameForCacheFromUrl(url);
                // Permanent content is cache-first: it is fetched only when no file exists yet.
                if (!File.Exists(fn) && !SafeDownloadFile(url, fn))
                    Log.Info("Cache", "PermanentContent " + url + " not downloaded");
                if (File.Exists(fn))
                    return GetResponseFromFile(fn);
            }

            // Requests to AppHost, only in VK mode and except for one excluded host, are
            // network-first like API calls.
            if (MainApp.AppType == AppType.VK &&
                !string.IsNullOrWhiteSpace(MainApp.AppHost) && 
                url.IndexOf(MainApp.AppHost, StringComparison.InvariantCultureIgnoreCase) != -1 &&
                !url.StartsWith(@"https://mc.yandex.ru"))
            {
                var fn = GetFileNameForCacheFromUrl(url);
                if (!SafeDownloadFile(url, fn))
                    Log.Info("Cache", "AppHost " + url + " not downloaded");
                if (File.Exists(fn))
                    return GetResponseFromFile(fn);
            }

            // No rule matched or no file could be produced, so the WebView loads the request
            // itself.
            return base.ShouldInterceptRequest(view, request);
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            if (!request.IsForMainFrame)
                return;

            var errorUrl = request.Url.ToString();
            // Failures of bundled asset pages get no error page.
            if (errorUrl.Contains("android_asset"))
                return;

            // The failed URL is HTML-encoded before it replaces each {0} in the activity's
            // ErrorHtml template.
            var text = _activity.ErrorHtml.Replace("{0}", WebUtility.HtmlEncode(errorUrl));
            view.LoadDataWithBaseURL("file:///android_asset/", text, "text/html", "UTF-8", null);

            TilesActivity.Instance.RunOnUiThread(() =>
            {
                Toast.MakeText(TilesActivity.Instance, error.Description, ToastLength.Short).Show();
            });
        }

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            // Returning false lets the WebView load every navigation itself rather than handing it
            // to another app.
            return false;
        }
    }
}
