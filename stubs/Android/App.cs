// Stand-in for Android.App, Android.OS and Android.Runtime of Mono.Android: the application, the activity
// with its layout inflated from src/Resources/layout, and the one UI thread (Looper) that runs its actions.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public bool HardwareAccelerated { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public bool ResizeableActivity { get; set; }
        public bool SupportsPictureInPicture { get; set; }
    }

    public class Application : Android.Content.Context
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Context = this;
        }

        public static Android.Content.Context Context { get; private set; }
    }

    public class Activity : Android.Content.Context
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private View _content;

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public void Launch(Intent intent)
        {
            Intent = intent;
            Looper.Invoke(() => OnCreate(null));
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// Always false here, even for Back; Android's Activity handles Back itself and reports it
        /// as handled.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.IsUiThread)
                action();
            else
                Looper.Post(action);
        }

        public void SetContentView(int layoutResId)
        {
            var assembly = GetType().Assembly;
            var resource = assembly.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            var name = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResId).Name;
            var file = Path.Combine(Path.GetDirectoryName(assembly.Location), "Resources", "layout", name + ".axml");
            _content = Inflate(XElement.Load(file), resource.GetNestedType("Id"));
        }

        private View Inflate(XElement element, Type ids)
        {
            // Views are built from the element name alone and only android:id is applied; every
            // other attribute, such as sizes or text, is ignored, whereas Android's layout
            // inflater applies them.
            var type = typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName && typeof(View).IsAssignableFrom(t));
            var view = (View)Activator.CreateInstance(type, this);
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = (int)ids.GetField(id.Substring(id.IndexOf('/') + 1)).GetValue(null);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Inflate(child, ids));
            return view;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)_content?.Find(id);
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        /// <summary>
        /// Fixed values here; on Android these describe the device the app runs on.
        /// </summary>
        public static string Manufacturer => "generic";
        public static string Model => "Stand-in Device";

        public static class VERSION
        {
            public static string Release => "13";
            public static int SdkInt => 33;
        }
    }

    public class Message
    {
        private readonly Action<Message> _target;

        public Message(Action<Message> target)
        {
            _target = target;
        }

        public object Obj { get; set; }

        /// <summary>
        /// Runs the target at once on the calling thread; Android's SendToTarget queues the message
        /// for its handler instead.
        /// </summary>
        public void SendToTarget()
        {
            _target(this);
        }
    }

    public static class Looper
    {
        private static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static readonly Thread _uiThread = StartUiThread();

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        private static Thread StartUiThread()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in _queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
            return thread;
        }

        public static void Post(Action action)
        {
            _queue.Add(action);
        }

        public static void Invoke(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        public static void WaitForIdle()
        {
            var idle = false;
            while (!idle)
                Invoke(() => idle = _queue.Count == 0);
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            private static readonly string DeviceId = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 16).ToLowerInvariant();

            /// <summary>
            /// The Android ID here is a hash of the host's machine name, so it stays the same on
            /// one machine; Android gives the device's own ID.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? DeviceId : null;
            }
        }
    }
}
