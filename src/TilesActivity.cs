/*
 * Hosts the app's full-screen WebView and points it at a start URL chosen by MainApp.AppType.
 * OnCreate shows a spinner and blocks touch input, then starts a background thread. That thread
 * builds and configures the WebView on the UI thread and fetches a JSON config for the VK and WP
 * types, which may turn on a banner through TurnAdsOn and, for VK, prune the cache directory. It
 * then re-enables touch and calls OnNewIntent. OnNewIntent builds the target URL, adds the device
 * id from GetAid, and loads LoadHtml, whose meta refresh redirects to that URL. OnKeyDown sends
 * the Back key either to a page script or to WebView history.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System.IO;
using Newtonsoft.Json.Linq;
using Android.Graphics;
using Android.Provider;
using Android.Gms.Ads;
using System.Text;

namespace com.tortavex
{
    /// <summary>
    /// Listing Orientation and KeyboardHidden in ConfigurationChanges means the activity handles
    /// those changes itself instead of being recreated, so the WebView and its loaded page survive
    /// them. AdjustResize shrinks the window when the soft keyboard opens.
    /// </summary>
    [Activity(
        MainLauncher = true,
        Theme = "@android:style/Theme.NoTitleBar",
        ExcludeFromRecents = false,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize,
        ResizeableActivity = true,
        SupportsPictureInPicture = true
    )]
    public class TilesActivity : Activity
    {
        /// <summary>
        /// Set at the start of OnCreate to the newest instance. The last step of the setup thread
        /// reads its Intent from here.
        /// </summary>
        internal static TilesActivity Instance;
        WebView _webView;
        /// <summary>
        /// Case-insensitive substrings: during VK cache cleanup a file survives if its path
        /// contains any of them. The whole array is replaced when the config carries a
        /// permanentContent array.
        /// </summary>
        internal static string[] PermanentContent = new string[] { "PermanentContent", "favicon", "shaders_cache", "jquery", "woff", "ttf", "csv", "wp-content_uploads" };
        /// <summary>
        /// Assigned only for the URL app type, with Max set to 100. For other types it stays null.
        /// </summary>
        public ProgressBar ProgBar { get; set; }
        public AdView AdsView;
        /// <summary>
        /// Built with string.Replace rather than string.Format, so only the literal {0} token
        /// matters. It appears once, in the meta refresh, whose zero delay navigates to the target
        /// URL as soon as the page loads while the inline image is shown.
        /// </summary>
        internal string LoadHtml = "\r\n<html>\r\n<head>\r\n    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n    <meta charset=\"utf-8\" />\r\n    <meta http-equiv=\"refresh\" content=\"0; url={0}\" />\r\n    <style>/*CSS*/</style>\r\n</head>\r\n<body>\r\n    <table width=\"100%\" height=\"100%\">\r\n        <tr>\r\n            <td align=\"center\" valign=\"middle\">\r\n                <span id=\"LoadLbl\">\r\n                    <img id=\"img\" src=\"data:image/gif;base64,R0lGODlhKAAoAPcWAP////f39+/v7+bm5t7e3tbW1szMzMXFxb29vbW1ta2traWlpZmZmZmZmYyMjISEhHNzc2ZmZlJSUkpKSkJCQjo6Ov8AADMzMwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAACH/C05FVFNDQVBFMi4wAwEAAAAh+QQFBwAWACwAAAAAKAAoAAAI+AABCBxIsKDBgwgTKlzIsKHDhxAjSpxIsaLFixgzOkyQQKPBAAUIPnhAMIBHAhAQDIwQYaAAAiY1PoBAQCBLgQEI1PSIAEIDgSMFDiAg4GJOgg4gFOUokMCAkhMJOHBwAOeCpwMDYAXwEubEA1MbxEw4lGjFAQscKFA4dMDYigKKepwb0YCCBg0UGGAooOwAuQ7t4tXL1y9gunQDvEUsFIGCqmSdLoZYQIECBJMLlj38cIDlkAINHNbqUmfmhaQHHsAMYABWp1AvEkCwF0AB0EM5X0SAQK6B2jl3ZhSAQPjv0qcnbrUNGidjocufS59Ovbr169izLwwIACH5BAUHABYALAgACAATABgAAAiiAC0IHEjQAgIEBRNaIEDQgQOCBgIUHODgwEAIEAYmiFAgocOLGS0UiBCy4AEHCwR+tOAgQoKBAwg2eGgQoYAID2QuMDBQwcQGEgcaaNDAp8KjFhI0QIhUYYCgTaMeLYBAgQIEHaVStYpVqtevYAUYQMDTK4GDBwB8PchQIAGoCgEIIFigrIC5UQcYyDogZlQDZRe2bWrAr2CpeAX2BSvwbsKAACH5BAUHABYALAgACAAXABcAAAinAC0IHEjQwoEDBRMqHNigAcECCxkaGOjAwUAEEAhEtLCgwQCBFQUSgPBgowUDDRIIbLgSAgKTFhQ4NIjQAgSLAwsEsDBAgQKIAhEIKLhgYAIIESZaKODz5cYADyJEUEkQgYKaCxtEcAAUZkEBQ716JXAAAYIDGsWKLHs2rdq3cOEWMOBW7QADBrqqFYD3o0C/cXkSABBYAAHAcAkQ2Bk3AIGwgRmLDQgAIfkEBQcAFgAsCAAIABgAEwAACJwALQgcSNCCAQMFEyYcQFCBAoIEFBZUUGBggwYDDzhgKFGgQ4sYBTpw0HFgAQUIPD60sMDBAYUABBBEoCCAQYQWHIQUGHEgAgQ9Lbyc6PMBhIo8fx4AUDInBAgpCQowgACnxAUQGgRtyrUr1wEFDhbgWDLBgwgRHiQAK5ZsR7No1XqdC4DpXIIBBhBwO1cAgb13Bwb4KzOwYMMDAwIAIfkEBQcAFgAsCAAIABgAEwAACJ4ALQgcSNBCgQIFExYEUBABAoUQLQhAQGCgAgUDDTSIONChAIEXBQ5osICjQAIIDAh0KDBBA5UmLRx4aBChhQYYFQowYGCAQAAwB04ceMCBg4oiedrk2MDogYQFDCCFqMDBAp8xs2o1KWAAAQIDPppE4AACBAcIun4NG5OsWbRb43IUIFbuwAYRHCyVG+BBhAgJ7A5MACFCUMEFAlgICAAh+QQFBwAWACwJAAgAFwAXAAAIrgAtCBxIkAABgggTWhBA8MABggMUEjQQUSACBAMLKJA40ICBgRcHKtjI0cIAAwUEOrSoIGXCAAQLfLRg0EIABRgHVgxgkKFAAjAbdlzQYKAAgxVLKmjQYKbAAAMIJFWIoEECiQAAlAwQtKTXryUPNHDgoMFDsAPFkjWLtq3btwsgNDj4VqADCBBygh3QICiCBxBcfhUQ4UFBtw4iXK1roUAECIwFJogguK6BrgIDAgAh+QQFBwAWACwNAAgAEwAYAAAInwAtCBw4YMDAgwgDHCxQACGAhAQEDDRgYCABBBIREiCg0AJFgQIQIEAIkoBBCwwFGkBAgKTAAQQeFhSI4IBLgiQNPESpQMHJmwcR9GwI9OABBSOLKl3K9KYBBQ0aKKi49GnUqU2zakWowMGCrQ0cOLCp9KvAA2JbkkyQQCAEBwd/InzwQGADCEmLRoggkACEukr3DkQAQS1QuguXslUaEAAh+QQFBwAWACwNAAgAEwAYAAAIpAAtCBwoQMDAgwgRDhhw0GBChAQIDBxg4CFEiQINVLQ4kaGFAgY8crRQMGOBhgBGBsBogQACBCMPAjjwkmVMAwgMOIzJs6dPgQUQKFCA4CTPoEOL/lzKVCCCBglE9lTQoMFGgQEaSLWgYKCBBQ0OPohg8KVAB2EfJojg4GxbCwscHHgIIYJRCBAEDnDw9mCBCAkG4h14wMHWAFct8D1o06LZkQEBACH5BAUHABYALAkACQAXABcAAAioAC0IHEiwoIUABhMqFEAAocKHBwkQgAhxAAEBFBUCIDAg48OOAgcYMIDRI8ECI0GaFEjAQIGVMGPKtEDgAAIEBybCrHkz58yFJRUGcFiwgIMIDSAeUICgYIIIER4QVYhAgYKXFgxEgJBg4IKCApoKLGC1YwCsAh1AEHjgwMEGCjIigJDUQoO6CRoYoPgAgk4HDgY2+PqQAASxFgAPNFD3IVq7jWW2pRgQACH5BAUHABYALAgADQAYABMAAAibAC0IHEiwoMEABhMqFECAAEKFEC0MaCggIsSJAx5aTAgAwMaPBBM8iBDhQYKNAwoYMFBggEiSJlGqZDkApM2bBgk0gLAgogEEBioSRAABggOLAA4gQEBgYAEIDxAMVGDwwEACSwk2HdjgqIWVAhVIHSjAY1UHPS0ooGoBgYICGx04qGmhQYOpbC86sCrQrtO8ELeGBUzXJtiIAQEAIfkEBQcAFgAsCAANABgAEwAACJsALQQoYKGgwYMIE1owEAFCAoUQEyaIEOFBgIgYLRRwEKFBxowCBHwcSbIgAgcQIDhA8FHAAAIEBgg4mXJly5cxRZbcydPgAgcKMBIwQBDhAQcOPGYsYMDAAIMEkB4wiECnQQMACg5oavWpQQUNLhYoimDqRwMNHlpAwHIhAgIfFyi1oCCohZltMTYw8NWuBQJVd7JFmLXk2IwBAQAh+QQJBwAWACwIAAkAFwAXAAAIqAAtCBQYwMDAgwgTDiwQIYHChwkhRCgAsaKFBBEcWERI4OCDCAI2CiwA4QECgg0GiBSIAAIEjSs5NoCwIKbNmysPNHDgoMGBmzp5+sRJtCgAAAoHJGhwEuIAAgMCHDTQoIGCjU8JhBTYYIFBgT8PBugoUAABAlITIrhq4axAAxQHpkVYQEHTA2ELGFBZUQFbCwiaWjDwFaKCuIAFDyj8kC/YsGVtuoUYEAA7\" />\r\n                </span>\r\n            </td>\r\n        </tr>\r\n    </table>\r\n</body>\r\n</html>\r\n";
        /// <summary>
        /// {0} appears twice: as the retry link's href and as grey, fully wrapped text under the
        /// message. The link's onclick hides the message block and returns true so the navigation
        /// still proceeds.
        /// </summary>
        internal string ErrorHtml = "\r\n<html>\r\n<head>\r\n    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n    <meta charset=\"utf-8\" />\r\n    <style>/*CSS*/</style>\r\n</head>\r\n<body>\r\n    <table width=\"100%\" height=\"100%\">\r\n        <tr>\r\n            <td align=\"center\" valign=\"middle\">\r\n                <span id=\"LoadLbl\">\r\n                    <div id=\"a\">Не удается подключится к серверу. Для первого запуска приложения нужен интернет.<br><br><a href=\"{0}\" \r\n                        onclick='document.getElementById(\"a\").style.display=\"none\";document.getElementById(\"img\").style.display=\"inherit\";return true;'>Повторить</a>\r\n                    <br><br><br>\r\n                    <div style=\"color:gray;max-width:100%;word-wrap: break-word;word-break: break-all;hyphens: none\">{0}</div></div>\r\n                </span>\r\n            </td>\r\n        </tr>\r\n    </table>\r\n</body>\r\n</html>\r\n";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set before anything else so later code reaching the activity through Instance sees
            // this object.
            Instance = this;

            SetContentView(Resource.Layout.Main);
            // Spinner created in code as a 100x100 pixel child centred in webviewCont. It stays
            // visible until the final UI step of the setup thread hides it.
            ProgressBar pBar = new ProgressBar(this, null, Android.Resource.Attribute.ProgressBarStyleLarge);
            {
                var lp = new RelativeLayout.LayoutParams(100, 100);
                lp.AddRule(LayoutRules.CenterInParent);
                base.FindViewById<RelativeLayout>(Resource.Id.webviewCont).AddView(pBar, lp);
                pBar.Visibility = ViewStates.Visible;
            }
            // Blocks all touch input while the WebView is built and the config is fetched. Only
            // the final UI step of the thread clears this flag.
            Window.AddFlags(WindowManagerFlags.NotTouchable);

            // WebClient.DownloadString blocks, so networking runs on this worker thread and all
            // view work is posted with RunOnUiThread. Posts run in order on the UI thread, so the
            // WebView created by the first post exists before any later post uses _webView.
            new Thread(() =>
            {
                RunOnUiThread(() =>
                {
                    // Only the URL type keeps the layout's own ProgressBar visible and stores it
                    // in ProgBar; every other type hides it.
                    if (MainApp.AppType == AppType.URL)
                    {
                        ProgBar = FindViewById<ProgressBar>(Resource.Id.ProgressBar);
                        ProgBar.Max = 100;
                        ProgBar.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        FindViewById<ProgressBar>(Resource.Id.ProgressBar).Visibility = ViewStates.Gone;
                    }

                    _webView = new WebView(this);
                    base.FindViewById<RelativeLayout>(Resource.Id.webviewCont).AddView(_webView, new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent));
                    _webView.Settings.AllowFileAccess = true;
                    _webView.Settings.JavaScriptEnabled = true;
                    _webView.Settings.MediaPlaybackRequiresUserGesture = false;
                    _webView.Settings.DomStorageEnabled = true;
                    _webView.Settings.SetSupportMultipleWindows(true);
                    _webView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
                    // VK serves cached copies even when stale and goes to the network only on a
                    // miss. URL always bypasses the cache. WP keeps the WebView default.
                    if (MainApp.AppType == AppType.VK)
                    {
                        _webView.Settings.CacheMode = CacheModes.CacheElseNetwork;
                    }
                    if (MainApp.AppType == AppType.URL)
                    {
                        _webView.Settings.CacheMode = CacheModes.NoCache;
                    }
                    _webView.Settings.SetSupportZoom(false);
                    _webView.ClearHistory();
                    // Both clients receive this activity so their callbacks can reach its members.
                    _webView.SetWebViewClient(new MainWebViewClient(this));
                    _webView.SetWebChromeClient(new MainWebChromeClient(this));
                });

                // VK config: try the server first. If that fails, fall back to the last saved copy
                // in CacheDir/Config.
                if (MainApp.AppType == AppType.VK)
                {
                    using (WebClient wc = new WebClient())
                    {
                        try
                        {
                            wc.Headers.Add(HttpRequestHeader.UserAgent, MainApp.GetUserAgentString());
                            // Query carries the app name and the Android id. If GetAid fails the
                            // id is empty and the URL ends with "&aid=".
                            var uri_config = "http://" + MainApp.AppHost + "/Data/GetConfig?appname=" + MainApp.AppName + "&aid=" + GetAid(this.ApplicationContext);
                            var configFile = Path.Combine(this.CacheDir.AbsolutePath, "Config");
                            var jstr = "";
                            var err = false;
                            // Any download exception sets err, which later skips both the ad setup
                            // and the cache cleanup, so offline runs only reuse the saved config.
                            try
                            {
                                jstr = wc.DownloadString(uri_config);
                            }
                            catch
                            {
                                err = true;
                                if (File.Exists(configFile))
                                {
                                    jstr = File.ReadAllText(configFile);
                                }
                            }
                            // An empty or whitespace result, either from the server or because no
                            // saved copy exists, shows the inline error page instead.
                            if (!string.IsNullOrWhiteSpace(jstr))
                            {
                                // Malformed JSON throws here. The outer empty catch swallows it,
                                // and the thread still reaches its final step, which loads the
                                // start URL.
                                var o = JObject.Parse(jstr);
                                if (o["permanentContent"] != null)
                                {
                                    // Each array element is cast to string; a permanentContent
                                    // value that is not an array throws and lands in the outer
                                    // catch.
                                    PermanentContent = (from jv in o["permanentContent"] select (string)jv).ToArray();
                                }

                                if (!err)
                                {
                                    try
                                    {
                                        // A missing adId throws a NullReferenceException, and an
                                        // adBottom that bool.Parse rejects throws a
                                        // FormatException. The empty catch absorbs both, so the
                                        // config is still applied without ads.
                                        var pub = o["adId"].ToString();
                                        if (!String.IsNullOrEmpty(pub))
                                        {
                                            TurnAdsOn(pub, bool.Parse(o["adBottom"].ToString()));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // A file is deleted only when none of the PermanentContent
                                    // parts occurs in its full path. Example:
                                    // "cache/jquery.min.js" contains "jquery" and is kept, while
                                    // "cache/page1" matches nothing and is deleted. With an empty
                                    // list, All is true for every file, so everything goes.
                                    // EnumerateFiles lists only the top level of CacheDir.
                                    var delList = (from f in Directory.EnumerateFiles(CacheDir.AbsolutePath) where (from part in PermanentContent select f.IndexOf(part, StringComparison.InvariantCultureIgnoreCase) == -1).All(cond => cond) select f).ToArray();
                                    foreach (var df in delList)
                                    {
                                        File.Delete(df);
                                    }
                                    // The Config file is deleted by the cleanup like any unlisted
                                    // file, so it is written again only after the deletions run.
                                    File.WriteAllText(configFile, jstr);
                                }
                            }
                            else
                            {
                                // Posted to the UI thread because the WebView may only be touched
                                // there.
                                RunOnUiThread(() => _webView.LoadDataWithBaseURL("file:///android_asset/", "<html><body>Error loading config. Please try later.</body></html>", "text/html", "UTF-8", null));
                            }
                        }
                        catch { }
                    }
                }

                // WP config has no saved fallback: any failure, including a missing adId, is
                // swallowed, and the page still loads without ads.
                if (MainApp.AppType == AppType.WP)
                {
                    using (WebClient wc = new WebClient())
                    {
                        try
                        {
                            wc.Headers.Add(HttpRequestHeader.UserAgent, MainApp.GetUserAgentString());
                            // The config URL is derived from AppUrl by renaming the endpoint. The
                            // aid goes after "&" when a query already exists, otherwise after "?".
                            // Example: ".../GetWordpress?site=a" becomes
                            // ".../GetWordpressConfig?site=a&aid=ID".
                            var uri_config = MainApp.AppUrl.Replace("GetWordpress", "GetWordpressConfig");
                            uri_config = uri_config.Contains("?") ? uri_config + "&aid=" + GetAid(this.ApplicationContext) : uri_config + "?aid=" + GetAid(this.ApplicationContext);
                            var jstr = wc.DownloadString(uri_config);
                            if (!string.IsNullOrWhiteSpace(jstr))
                            {
                                var o = JObject.Parse(jstr);
                                var pub = o["adId"].ToString();
                                if (!String.IsNullOrEmpty(pub))
                                {
                                    TurnAdsOn(pub, bool.Parse(o["adBottom"].ToString()));
                                }
                            }
                            else
                            {
                                RunOnUiThread(() => _webView.LoadDataWithBaseURL("file:///android_asset/", "<html><body>Error loading config. Please try later.</body></html>", "text/html", "UTF-8", null));
                            }
                        }
                        catch { }
                    }
                }
                // Runs after every network step whether or not it succeeded. It restores touch,
                // hides the spinner and reuses OnNewIntent with the launch intent, so the first
                // load and later intents share one URL builder.
                RunOnUiThread(() =>
                {

                    Window.ClearFlags(WindowManagerFlags.NotTouchable);
                    pBar.Visibility = ViewStates.Gone;
                    OnNewIntent(TilesActivity.Instance.Intent);
                });
            }).Start();
        }

        /// <summary>
        /// Returns the ANDROID_ID secure setting. Any exception yields an empty string, so callers
        /// still build URLs, just with an empty aid.
        /// </summary>
        internal static string GetAid(Context ac)
        {
            try
            {
                return Android.Provider.Settings.Secure.GetString(ac.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Requires _webView to exist; during startup it is called from the last UI post, after the
        /// WebView was created.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            string u;
            if (MainApp.AppType == AppType.VK)
            {
                // VK URLs put the Android id into the path and add no query string.
                u = "http://" + MainApp.AppHost + "/a/" + MainApp.AppName + "/" + GetAid(this.ApplicationContext);
            }
            else
            {
                u = MainApp.AppUrl;
                if (MainApp.AppType == AppType.URL)
                {
                    if (!string.IsNullOrWhiteSpace(intent?.DataString))
                    {
                        if (intent != null && intent.DataString.StartsWith("http"))
                        {
                            // If AppUrl already has "url=", it first becomes "url=#", so the
                            // escaped link is placed before the old value: "?url=abc" becomes
                            // "?url=ENC#abc". Replace acts on every occurrence of "url=".
                            if (u.Contains("url="))
                            {
                                u = u.Replace("url=", "url=#");
                            }
                            else u = u.Contains("?") ? u + "&url=" : u + "?url=";
                            u = u.Replace("url=", "url=" + System.Uri.EscapeDataString(intent.DataString));
                        }
                    }
                }
                // Every non-VK URL gets the aid, after "&" if a query exists, otherwise after "?".
                u = u.Contains("?") ? u + "&aid=" + GetAid(this.ApplicationContext) : u + "?aid=" + GetAid(this.ApplicationContext);
            }
            // The loader page is loaded rather than the URL itself, so its spinner image shows
            // until the meta refresh navigates away.
            var s = LoadHtml.Replace("{0}", u);
            _webView.LoadDataWithBaseURL("file:///android_asset/", s, "text/html", "UTF-8", null);
        }

        /// <summary>
        /// While a WebView exists, Back is always consumed and returns true, so it never finishes
        /// the activity. The Menu key is swallowed too.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && _webView != null)
            {
                // On VK pages served from AppHost, and on about:blank, Back is handed to the
                // page's own JavaScript back() function instead of WebView history.
                if (MainApp.AppType == AppType.VK && _webView.Url != null && _webView.Url.IndexOf(MainApp.AppHost, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    _webView.LoadUrl("javascript:back()");
                }
                else if (_webView.Url == "about:blank")
                {
                    _webView.LoadUrl("javascript:back()");
                }
                else
                {
                    // The copied history list is disposed by the using block once the decision is
                    // made.
                    using (var wbfl = _webView.CopyBackForwardList())
                    {
                        // At the first history entry, or when the previous entry is the asset base
                        // URL or a data:text/html page, Back does nothing rather than returning to
                        // a locally loaded page.
                        if (wbfl.CurrentIndex <= 0)
                        {
                            return true;
                        }

                        var prev = wbfl.GetItemAtIndex(wbfl.CurrentIndex - 1);
                        if (prev.Url == "file:///android_asset/")
                        {
                            return true;
                        }

                        if (prev.Url.StartsWith("data:text/html"))
                        {
                            return true;
                        }

                        _webView.GoBack();
                    }
                }

                return true;
            }
            if (keyCode == Keycode.Menu)
            {
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Callable from the worker thread: the view work is posted to the UI thread. A second call
        /// after AdsView is set returns at once, so at most one banner is added this way.
        /// </summary>
        public void TurnAdsOn(String pub, bool bottom = false)
        {
            if (this.AdsView != null)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                try
                {
                    AdsView = new Android.Gms.Ads.AdView(this)
                    {
                        AdUnitId = pub,
                        AdSize = AdSize.Banner
                    };
                    // bottom picks the adContainer layout slot, otherwise adContainerTop. The
                    // banner wraps its content in both directions.
                    this.FindViewById<RelativeLayout>(bottom ? Resource.Id.adContainer : Resource.Id.adContainerTop).AddView(this.AdsView, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent ));

                    // Any failure while creating, adding or loading the banner is swallowed,
                    // leaving the page unaffected.
                    var adRequest = new AdRequest.Builder().Build();
                    AdsView.LoadAd(adRequest);
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
