/*
 * Wraps one private Android shared-preferences file in static helpers for strings, dates and
 * string sets, locking on the preferences object around every read and edit. Each write opens an
 * editor, applies one change and commits it synchronously before the lock is released. The list
 * helpers read the current set and write back a changed copy inside the same lock, so concurrent
 * add and remove calls can't lose each other's change.
 */
using System;
using Android.App;
using Android.Content;
using System.Linq;
using System.Collections.Generic;

namespace com.tortavex
{
    public static class ApplSettings
    {
        /// <summary>
        /// Opened once, when the class is first used, through the application context, so no
        /// activity is needed.
        /// </summary>
        private static readonly ISharedPreferences Prefs = Application.Context.GetSharedPreferences("config_ss12", FileCreationMode.Private);

        public static void SaveData(string name, string val)
        {
            lock (Prefs)
            {
                using (var s = Prefs.Edit())
                {
                    s.PutString(name, val);
                    s.Commit();
                }
            }
        }

        public static string GetData(string name, string def = null)
        {
            lock (Prefs)
                return Prefs.GetString(name, def);
        }

        public static void SaveDateTime(string name, DateTime val)
        {
            lock (Prefs)
            {
                using (var s = Prefs.Edit())
                {
                    // Stored as the 64-bit value from ToBinary, which keeps the Kind along with
                    // the ticks; GetDateTime reverses it.
                    s.PutLong(name, val.ToBinary());
                    s.Commit();
                }
            }
        }

        public static DateTime GetDateTime(string name)
        {
            lock (Prefs)
                return DateTime.FromBinary(Prefs.GetLong(name, 0));
        }

        public static void SaveList(string name, string[] val)
        {
            lock (Prefs)
            {
                using (var s = Prefs.Edit())
                {
                    // A string set keeps neither order nor duplicates, so saving {"b","a","a"} can
                    // read back as {"a","b"}.
                    s.PutStringSet(name, val);
                    s.Commit();
                }
            }
        }

        public static string[] GetList(string name, string[] def = null)
        {
            if (def == null)
                def = new string[0];
            lock (Prefs)
                return Prefs.GetStringSet(name, def).ToArray();
        }

        public static void AddToList(string name, string v)
        {
            lock (Prefs)
            {
                using (var s = Prefs.Edit())
                {
                    var list = Prefs.GetStringSet(name, new List<string>()).ToList();
                    // Already present: return without committing; the editor is still disposed by
                    // the using block.
                    if (list.Contains(v))
                        return;
                    list.Add(v);
                    s.PutStringSet(name, list);
                    s.Commit();
                }
            }
        }

        public static void RemoveFromList(string name, string v)
        {
            lock (Prefs)
            {
                using (var s = Prefs.Edit())
                {
                    var list = Prefs.GetStringSet(name, new List<string>()).ToList();
                    if (!list.Contains(v))
                        return;
                    list.Remove(v);
                    s.PutStringSet(name, list);
                    s.Commit();
                }
            }
        }
    }
}
