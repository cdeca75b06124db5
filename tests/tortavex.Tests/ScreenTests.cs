/*
 * Checks what keys, the chrome client, ad banners and ApplSettings do on a launched app. Press
 * runs OnKeyDown on the looper and waits for idle, so the key's effects are done before any
 * assertion. On an app-host page, Back calls the page's back() script. On a URL app's pages it
 * walks back through history but won't land on a data: page or go past the first entry, and where
 * it can't move it stays put yet reports handled. Menu is handled; Enter is not.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Xunit;

namespace com.tortavex.Tests
{
    public class ScreenTests : AppTest
    {
        private static bool Press(TilesActivity activity, Keycode key)
        {
            var handled = false;
            // handled is written inside the looper callback; WaitForIdle makes sure that callback
            // and anything it posted have run before the value is read.
            Looper.Invoke(() => handled = activity.OnKeyDown(key, new KeyEvent(key)));
            Looper.WaitForIdle();
            return handled;
        }

        [Fact]
        public void BackRunsThePageScriptOnAppHostPagesAndMenuIsSwallowed()
        {
            var activity = Start();

            Assert.True(Press(activity, Keycode.Back));
            Assert.True(Press(activity, Keycode.Menu));
            Assert.False(Press(activity, Keycode.Enter));

            // Back printed the back() script call yet left the URL as it was.
            Assert.Contains("script: back()", Screen);
            Assert.Equal(AppPageUrl, WebViewOf(activity).Url);
        }

        [Fact]
        public void BackGoesBackButNeverToTheLoadingOrADataPageNorPastTheFirst()
        {
            Host.Pages["/app"] = ("text/html", "first");
            Host.Pages["/next"] = ("text/html", "next");
            // A URL app, so Back navigates history instead of calling the script.
            var activity = Start("http://" + Host.Address + "/app");
            var webView = WebViewOf(activity);
            var first = webView.Url;
            var next = "http://" + Host.Address + "/next";
            Looper.Invoke(() => webView.LoadUrl(next));

            Assert.True(Press(activity, Keycode.Back));
            Assert.Equal(first, webView.Url);
            // At the first page Back has nowhere to go: it is still handled, and the URL is
            // unchanged.
            Assert.True(Press(activity, Keycode.Back));
            Assert.Equal(first, webView.Url);

            Looper.Invoke(() =>
            {
                // With a data: page just before next, Back stays on next rather than returning to
                // it.
                webView.LoadDataWithBaseURL("data:text/html,x", "x", "text/html", "UTF-8", null);
                webView.LoadUrl(next);
            });
            Assert.True(Press(activity, Keycode.Back));
            Assert.Equal(next, webView.Url);

            // With history cleared there is no earlier entry, so Back stays on next.
            Looper.Invoke(webView.ClearHistory);
            Assert.True(Press(activity, Keycode.Back));
            Assert.Equal(next, webView.Url);
            // No script has run so far on the URL app's pages.
            Assert.DoesNotContain("script:", Screen);

            // On about:blank, though, Back runs the back() script.
            Looper.Invoke(() => webView.LoadUrl("about:blank"));
            Assert.True(Press(activity, Keycode.Back));
            Assert.Contains("script: back()", Screen);
        }

        [Fact]
        public void BackWhileTheConfigIsStillDownloadingIsSwallowed()
        {
            // A listener that accepts the connection but never answers keeps the config download
            // waiting.
            var stalled = new TcpListener(IPAddress.Loopback, 0);
            stalled.Start();
            MainApp.AppHost = "127.0.0.1:" + ((IPEndPoint)stalled.LocalEndpoint).Port;
            MainApp.AppUrl = "";
            var activity = new TilesActivity();
            activity.Launch(new Intent());
            // AcceptTcpClient returns once the app has connected; while the client stays open the
            // download hangs, and Back is pressed during that time.
            using (stalled.AcceptTcpClient())
            {
                Looper.WaitForIdle();
                Assert.True(Press(activity, Keycode.Back));
            }
            // Closing the connection and the listener makes the download fail; after that the
            // window becomes touchable and the config error is shown.
            stalled.Stop();
            while (activity.Window.Flags.HasFlag(WindowManagerFlags.NotTouchable))
                Thread.Sleep(20);
            Assert.Contains("Error loading config", Screen);
        }

        [Fact]
        public void ChromeClientToastsAlertsAndOpensWindows()
        {
            var activity = Start();
            var webView = WebViewOf(activity);
            var result = new JsResult();

            // OnJsAlert reports the alert as handled, shows its message as a toast and cancels the
            // JsResult.
            Assert.True(webView.WebChromeClient.OnJsAlert(webView, AppPageUrl, "Hello", result));
            Looper.WaitForIdle();

            Assert.True(result.IsCancelled);
            Assert.Contains("toast: Hello", Screen);
            Assert.NotNull(webView.OpenWindow());
        }

        [Fact]
        public void TurnAdsOnAddsOneBannerAndLoadsAnAd()
        {
            var activity = Start("http://" + Host.Address + "/app");

            // The one-argument call puts the banner in the top container; the second call, with
            // another unit and true, adds nothing.
            activity.TurnAdsOn("unit-9");
            Looper.WaitForIdle();
            activity.TurnAdsOn("unit-10", true);
            Looper.WaitForIdle();

            var ad = Assert.IsType<AdView>(Assert.Single(Children(activity, Resource.Id.adContainerTop)));
            Assert.Equal(("unit-9", AdSize.Banner), (ad.AdUnitId, ad.AdSize));
            Assert.Empty(Children(activity, Resource.Id.adContainer));
            // Exactly one ad request was printed, for unit-9.
            Assert.Single(Screen.Split('\n'), line => line.StartsWith("ad request: unit-9"));
        }

        [Fact]
        public void SettingsSaveAndReadBackStringsDatesAndLists()
        {
            var date = new DateTime(2026, 12, 11, 10, 30, 0, DateTimeKind.Utc);

            ApplSettings.SaveData("name", "value");
            ApplSettings.SaveDateTime("date", date);
            ApplSettings.SaveList("list", new[] { "a", "b" });
            // Adding c twice and removing the absent z leave b and c: a duplicate is not added and
            // a missing item is ignored.
            ApplSettings.AddToList("list", "c");
            ApplSettings.AddToList("list", "c");
            ApplSettings.RemoveFromList("list", "a");
            ApplSettings.RemoveFromList("list", "z");

            Assert.Equal("value", ApplSettings.GetData("name"));
            // A missing key gives the default passed in.
            Assert.Equal("default", ApplSettings.GetData("missing", "default"));
            Assert.Equal(date, ApplSettings.GetDateTime("date"));
            // Sorted before comparing, so the list's stored order doesn't matter.
            Assert.Equal(new[] { "b", "c" }, ApplSettings.GetList("list").OrderBy(v => v));
            // A missing list reads as empty.
            Assert.Empty(ApplSettings.GetList("missing"));
        }
    }
}
