/*
 * Android application class that records its own instance on creation, decides from three static
 * settings which content mode the app runs in, and builds a user-agent string from the device's
 * build properties, which the web client sends with its downloads.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Content;

namespace com.tortavex
{
    public enum AppType
    {
        WP,
        VK,
        URL
    }
    
    [Application(Debuggable = false, HardwareAccelerated = true)]
    public class MainApp : Application
    {
        internal static string AppHost = "content-host.example"; //VK only
        internal static string AppName = "anegdotvzroc"; //VK only
        internal static string AppUrl = ""; //WP or URL

        public static AppType AppType
        {
            get
            {
                // The tests run in order. With AppUrl empty and both AppHost and AppName set, as
                // here, neither the WP test nor the URL test matches, so the result is VK.
                if (AppUrl.Contains("GetWordpress"))
                    return AppType.WP;
                if (string.IsNullOrWhiteSpace(AppHost) || string.IsNullOrWhiteSpace(AppName))
                    return AppType.URL;
                return AppType.VK;
            }
        }

        public static Application Instance;

        public MainApp(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Instance = this;
        }

        internal static string GetUserAgentString()
        {
            return "Android; " + GetDeviceName() + "; " + GetAndroidVersion();
        }

        private static string GetAndroidVersion()
        {
            var release = Build.VERSION.Release;
            var sdkInt = Build.VERSION.SdkInt;

            return $"{sdkInt} ({release})";
        }

        private static string GetDeviceName()
        {
            var manufacturer = Build.Manufacturer;
            var model = Build.Model;

            // When the model already starts with the manufacturer, it is used alone. Otherwise
            // manufacturer "samsung" and model "SM-X" give "Samsung SM-X".
            return model.StartsWith(manufacturer) ? Capitalize(model) : Capitalize(manufacturer) + " " + model;
        }

        private static string Capitalize(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";
            return char.IsUpper(s[0]) ? s : char.ToUpper(s[0]) + s.Substring(1);
        }
    }
}
