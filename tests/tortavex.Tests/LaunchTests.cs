/*
 * Runs full launches through Start and checks the requests made, the cache folder and the
 * resulting screen. Three kinds of app appear. An app-host app reads its config from
 * /Data/GetConfig and shows /a/anegdotvzroc/<aid>. A Wordpress app takes its config address from
 * the AppUrl path plus Config. A plain URL app loads AppUrl with caching off and no config
 * request. Online and offline launches differ in whether stale cache files are removed and whether
 * an ad banner is added.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Gms.Ads;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Xunit;

namespace com.tortavex.Tests
{
    public class LaunchTests : AppTest
    {
        [Fact]
        public void LaunchLoadsTheConfigAndShowsTheAppPage()
        {
            // Seeds the cache: _old_page must go, while keep.css, named after the permanent entry
            // keep, must stay.
            Directory.CreateDirectory(Context.CacheFolder);
            File.WriteAllText(CachePath("_old_page"), "stale");
            File.WriteAllText(CachePath("keep.css"), "kept");

            var activity = Start();

            var request = Assert.Single(Host.Requests, r => r.Url.StartsWith("/Data/"));
            // The config request carries appname, then the aid.
            Assert.Equal("/Data/GetConfig?appname=anegdotvzroc&aid=" + Aid, request.Url);
            Assert.Equal(MainApp.GetUserAgentString(), request.UserAgent);
            Assert.Matches("^[0-9a-f]{16}$", Aid);
            // The list from the downloaded config replaces the static default.
            Assert.Equal(new[] { "keep" }, TilesActivity.PermanentContent);
            // The config body is saved as-is in the cache file Config, which offline launches
            // read.
            Assert.Equal(Config, File.ReadAllText(CachePath("Config")));
            Assert.False(File.Exists(CachePath("_old_page")));
            Assert.True(File.Exists(CachePath("keep.css")));
            // adBottom true puts the single banner, with adId as its unit, in the bottom container
            // and leaves the top one empty.
            Assert.Equal("unit-1", Assert.IsType<AdView>(Assert.Single(Children(activity, Resource.Id.adContainer))).AdUnitId);
            Assert.Empty(Children(activity, Resource.Id.adContainerTop));
            // Both the activity's progress bar and the one inside the WebView container end up
            // Gone.
            Assert.Equal(ViewStates.Gone, activity.FindViewById<ProgressBar>(Resource.Id.ProgressBar).Visibility);
            Assert.Equal(ViewStates.Gone, Children(activity, Resource.Id.webviewCont).OfType<ProgressBar>().Single().Visibility);
            var webView = WebViewOf(activity);
            Assert.Equal(AppPageUrl, webView.Url);
            Assert.Equal("<html><body>Jokes</body></html>", webView.Html);
            // App-host pages use CacheElseNetwork; the URL app below uses NoCache.
            Assert.Equal(CacheModes.CacheElseNetwork, webView.Settings.CacheMode);
            using (var history = webView.CopyBackForwardList())
                Assert.Equal("file:///android_asset/", history.GetItemAtIndex(history.CurrentIndex - 1).Url);
        }

        [Fact]
        public void OfflineLaunchUsesTheSavedConfigAndPages()
        {
            // The first launch fills the cache. Then the server goes away, a stale file appears
            // and the permanent list is emptied, so the next launch can only restore that list
            // from the saved config.
            Start();
            Host.Dispose();
            File.WriteAllText(CachePath("_old_page"), "stale");
            TilesActivity.PermanentContent = new string[0];

            var activity = Start();

            Assert.Equal(new[] { "keep" }, TilesActivity.PermanentContent);
            // Offline the stale file stays, unlike in the online launch above.
            Assert.True(File.Exists(CachePath("_old_page")));
            // No banner is added offline, even though the saved config names an ad unit.
            Assert.Empty(Children(activity, Resource.Id.adContainer));
            Assert.Equal(AppPageUrl, WebViewOf(activity).Url);
            Assert.Equal("<html><body>Jokes</body></html>", WebViewOf(activity).Html);
        }

        [Fact]
        public void OfflineLaunchWithoutConfigShowsTheErrorAndThenTheErrorPage()
        {
            // No server and no saved config.
            Host.Dispose();

            var activity = Start();

            var webView = WebViewOf(activity);
            // The error text appears on the asset page first; then the error template shows the
            // app page URL.
            Assert.Contains("page file:///android_asset/: Error loading config. Please try later.", Screen);
            Assert.Equal(activity.ErrorHtml.Replace("{0}", AppPageUrl), webView.Html);
            using (var history = webView.CopyBackForwardList())
                Assert.Equal(2, history.CurrentIndex);
        }

        [Fact]
        public void WordpressAppLoadsItsConfigAndPageFromAppUrl()
        {
            // adBottom false moves the banner to the top container.
            Host.Pages["/GetWordpressConfig"] = ("application/json", "{\"adId\":\"wp-unit\",\"adBottom\":false}");
            Host.Pages["/GetWordpress"] = ("text/html", "<html><body>Blog</body></html>");
            var appUrl = "http://" + Host.Address + "/GetWordpress?site=demo";

            var activity = Start(appUrl);

            // The config address is AppUrl's path plus Config, with AppUrl's query and the aid:
            // /GetWordpress?site=demo gives /GetWordpressConfig?site=demo&aid=<aid>.
            Assert.Contains("/GetWordpressConfig?site=demo&aid=" + Aid, Host.Requests.Select(r => r.Url));
            Assert.Equal("wp-unit", Assert.IsType<AdView>(Assert.Single(Children(activity, Resource.Id.adContainerTop))).AdUnitId);
            // AppUrl already has a query, so the aid is appended with &.
            Assert.Equal(appUrl + "&aid=" + Aid, WebViewOf(activity).Url);
            Assert.Equal("<html><body>Blog</body></html>", WebViewOf(activity).Html);
        }

        [Fact]
        public void UrlAppOpensTheLaunchLinkWithoutCacheAndFollowsProgress()
        {
            Host.Pages["/app"] = ("text/html", "<html><body>Site</body></html>");
            var link = "http://127.0.0.1/news?id=7";

            // The intent's Data link is handed to the URL app as its url parameter.
            var activity = Start("http://" + Host.Address + "/app", new Intent { Data = Android.Net.Uri.Parse(link) });

            var webView = WebViewOf(activity);
            var url = "http://" + Host.Address + "/app?url=" + Uri.EscapeDataString(link) + "&aid=" + Aid;
            Assert.Equal(url, webView.Url);
            // The page is the only request, so no config is fetched for a URL app.
            Assert.Equal(url.Substring(url.IndexOf("/app", StringComparison.Ordinal)), Assert.Single(Host.Requests).Url);
            Assert.Equal(CacheModes.NoCache, webView.Settings.CacheMode);
            // URL-app pages are not intercepted, and nothing lands in the cache folder.
            Assert.Null(webView.WebViewClient.ShouldInterceptRequest(webView, new WebResourceRequest(url, true)));
            Assert.Empty(Directory.EnumerateFiles(activity.CacheDir.AbsolutePath));
            var bar = activity.FindViewById<ProgressBar>(Resource.Id.ProgressBar);
            // ProgBar exposes the same view the layout holds.
            Assert.Same(bar, activity.ProgBar);
            // After loading, the bar is full but Invisible; progress 40 makes it Visible with that
            // value.
            Assert.Equal((100, 100, ViewStates.Invisible), (bar.Max, bar.Progress, bar.Visibility));
            webView.WebChromeClient.OnProgressChanged(webView, 40);
            Assert.Equal((40, ViewStates.Visible), (bar.Progress, bar.Visibility));
        }
    }
}
