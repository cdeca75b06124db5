/*
 * Calls the WebViewClient directly to check how requests are answered. ShouldInterceptRequest
 * fetches app-host pages fresh and keeps a copy that answers once the server is gone. It fetches
 * permanent content only once and saves its content type beside it, in a file named by the URL's
 * MD5. Config requests are answered from the saved config, and anything else returns null so the
 * WebView loads it itself. The error tests check which failed loads replace the page with the
 * error HTML.
 */
using System.IO;
using System.Linq;
using System.Net;
using Android.OS;
using Android.Webkit;
using Xunit;

namespace com.tortavex.Tests
{
    public class CacheTests : AppTest
    {
        private WebResourceResponse Intercept(TilesActivity activity, string url)
        {
            var webView = WebViewOf(activity);
            // The true flag marks a main-frame request, the kind the error tests contrast with
            // false.
            return webView.WebViewClient.ShouldInterceptRequest(webView, new WebResourceRequest(url, true));
        }

        [Fact]
        public void AppHostPagesAreFetchedFreshAndServedFromTheCacheWhenOffline()
        {
            var activity = Start();
            // Changed after launch, so fresh can only come from a new fetch, not from what the
            // launch loaded.
            Host.Pages[AppPagePath] = ("text/html", "fresh");

            Assert.Equal("fresh", Read(Intercept(activity, AppPageUrl)));
            Host.Dispose();
            // With the server closed, this second answer has to come from the cached copy, which
            // also keeps its type.
            var response = Intercept(activity, AppPageUrl);

            Assert.Equal("fresh", Read(response));
            Assert.Equal("text/html", response.MimeType);
        }

        [Fact]
        public void PermanentContentIsFetchedOnceAndKeepsItsContentType()
        {
            var activity = Start();
            var path = "/PermanentContent/" + new string('f', 100) + ".css";
            var url = "http://" + Host.Address + path;
            Host.Pages[path] = ("text/css; charset=utf-8", "a {}");
            // The entry is lowercase while the path says PermanentContent, so matching is expected
            // to ignore case.
            TilesActivity.PermanentContent = new[] { "permanentcontent" };

            Assert.Equal("a {}", Read(Intercept(activity, url)));
            // Changing the page after the first fetch shows the second answer comes from the
            // cache: it is still a {} and only one request for the path was made.
            Host.Pages[path] = ("text/css", "b {}");
            var response = Intercept(activity, url);

            Assert.Equal("a {}", Read(response));
            // MimeType drops the charset that the .ctype file keeps: text/css; charset=utf-8 gives
            // text/css.
            Assert.Equal("text/css", response.MimeType);
            Assert.Single(Host.Requests, r => r.Url == path);
            Assert.Equal("text/css; charset=utf-8", File.ReadAllText(CachePath(MainWebViewClient.Md5(url) + ".ctype")));
        }

        [Fact]
        public void ConfigRequestsAreAnsweredFromTheSavedConfigAndOthersPassOn()
        {
            var activity = Start();
            var requests = Host.Requests.Count;

            // A lowercase path and another appname still get the saved Config, so the match
            // ignores case and the query.
            Assert.Equal(Config, Read(Intercept(activity, "http://" + Host.Address + "/data/getconfig?appname=x")));
            // A foreign host that carries the app host only in its query passes on, as does a
            // different server.
            Assert.Null(Intercept(activity, "https://mc.yandex.ru/watch?host=" + Host.Address));
            Assert.Null(Intercept(activity, "http://127.0.0.1:1/other.js"));
            // An unchanged count proves none of the three requests reached the test server.
            Assert.Equal(requests, Host.Requests.Count);
        }

        [Fact]
        public void FailedMainFrameLoadShowsTheErrorPageWithTheEncodedUrl()
        {
            var activity = Start();
            var webView = WebViewOf(activity);
            // Disposing the host first makes the load fail with a refused connection.
            Host.Dispose();
            var url = "http://" + Host.Address + "/a/page?x=1&y=<2>";

            Looper.Invoke(() => webView.LoadUrl(url));

            // The URL is HTML-encoded into the template's {0}: & becomes &amp; and <2> becomes
            // &lt;2&gt;.
            Assert.Equal(activity.ErrorHtml.Replace("{0}", WebUtility.HtmlEncode(url)), webView.Html);
            Assert.Contains("toast: Connection refused", Screen);
        }

        [Fact]
        public void SubResourceAndAssetFailuresAreIgnored()
        {
            var activity = Start();
            var webView = WebViewOf(activity);
            var error = new WebResourceError("net::ERR_FAILED");

            Looper.Invoke(() =>
            {
                // A failed sub-resource (false) of the app page and a failed asset page both leave
                // the page as it was, with no toast.
                webView.WebViewClient.OnReceivedError(webView, new WebResourceRequest(AppPageUrl, false), error);
                webView.WebViewClient.OnReceivedError(webView, new WebResourceRequest("file:///android_asset/page.html", true), error);
            });

            Assert.Equal(AppPageUrl, webView.Url);
            Assert.DoesNotContain("toast:", Screen);
        }
    }
}
