/*
 * Chrome client for the tiles activity's WebView. It supplies a WebView for pages that open new
 * windows, shows JavaScript alerts as short toasts instead of dialogs, and drives the activity's
 * progress bar from page loading progress.
 */
using System;
using Android.Webkit;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace com.tortavex
{
    public class MainWebChromeClient : WebChromeClient
    {
        private readonly TilesActivity _activity;

        public MainWebChromeClient(TilesActivity activity)
        {
            _activity = activity;
        }
        
        public override bool OnCreateWindow(WebView view, bool dialog, bool userGesture, Message resultMsg)
        {
            var newWebView = new WebView(_activity);
            ((WebView.WebViewTransport)resultMsg.Obj).WebView = newWebView;
            resultMsg.SendToTarget();
            return true;
        }
        
        public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
        {
            TilesActivity.Instance.RunOnUiThread(() =>
            {
                Toast.MakeText(TilesActivity.Instance, message, ToastLength.Short).Show();
            });
            // Cancelling the result releases the script that is waiting on the alert.
            result.Cancel();
            return true;
        }

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            if (_activity.ProgBar == null) return;
            _activity.ProgBar.Progress = newProgress;
            // Hidden once loading reaches 100 and shown again at any lower value.
            _activity.ProgBar.Visibility = newProgress == 100 ? ViewStates.Invisible : ViewStates.Visible;
        }
    }
}
