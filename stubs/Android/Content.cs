// Stand-in for Android.Content (context, intent, shared preferences), Android.Content.PM, Android.Net,
// Android.Util, Android.Graphics and Java.IO of Mono.Android: only what src/ and its host call.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public class ContentResolver
    {
    }

    public class Intent
    {
        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();
    }

    public class Context
    {
        private static readonly Dictionary<string, ISharedPreferences> _preferences = new Dictionary<string, ISharedPreferences>();

        public static string CacheFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-stand-in", "cache");

        public Java.IO.File CacheDir
        {
            get
            {
                Directory.CreateDirectory(CacheFolder);
                return new Java.IO.File(CacheFolder);
            }
        }

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Context ApplicationContext => Android.App.Application.Context;

        /// <summary>
        /// Preferences live only in memory for the life of the process and the mode is ignored;
        /// Android stores each named set in a file, so values survive a restart.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (_preferences)
            {
                if (!_preferences.TryGetValue(name, out var preferences))
                    _preferences[name] = preferences = new SharedPreferences();
                return preferences;
            }
        }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        long GetLong(string key, long defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
    }

    public interface ISharedPreferencesEditor : IDisposable
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(_values);
        }

        public string GetString(string key, string defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? (string)value : defValue;
        }

        public long GetLong(string key, long defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? (long)value : defValue;
        }

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? new HashSet<string>((HashSet<string>)value) : defValues;
        }

        private class Editor : ISharedPreferencesEditor
        {
            private readonly Dictionary<string, object> _values;
            private readonly Dictionary<string, object> _puts = new Dictionary<string, object>();

            public Editor(Dictionary<string, object> values)
            {
                _values = values;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutLong(string key, long value)
            {
                _puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values)
            {
                _puts[key] = new HashSet<string>(values);
                return this;
            }

            /// <summary>
            /// Always true here because nothing is written out, unlike Android, where Commit writes
            /// to storage and returns false when that fails.
            /// </summary>
            public bool Commit()
            {
                lock (_values)
                {
                    foreach (var put in _puts)
                        _values[put.Key] = put.Value;
                }
                _puts.Clear();
                return true;
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _value;

        private Uri(string value)
        {
            _value = value;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _value;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public static class Log
    {
        /// <summary>
        /// Writes to the console and returns 0; Android's Log writes to the system log and returns
        /// the number of bytes written.
        /// </summary>
        public static int Info(string tag, string msg)
        {
            Console.WriteLine(tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Graphics
{
    // TilesActivity imports this namespace and calls nothing in it.
    public class Bitmap
    {
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string pathname)
        {
            AbsolutePath = pathname;
        }

        public string AbsolutePath { get; }
    }
}
