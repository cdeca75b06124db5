// The launcher: the host's part of starting tortavex, as Android does on a device. What the screen shows
// (pages, toasts, scripts, ad requests) is written by the stand-in in stubs/Android.
using System;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace com.tortavex
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length > 0)
                MainApp.AppHost = args[0];
            new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            var activity = new TilesActivity();
            activity.Launch(new Intent());
            while (activity.Window.Flags.HasFlag(WindowManagerFlags.NotTouchable))
                Thread.Sleep(50);
            Looper.WaitForIdle();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var command = line.Trim().ToLowerInvariant();
                if (command != "back" && command != "menu")
                    continue;
                var key = command == "back" ? Keycode.Back : Keycode.Menu;
                Looper.Invoke(() => Console.WriteLine(command + ": " + (activity.OnKeyDown(key, new KeyEvent(key)) ? "handled" : "not handled")));
                Looper.WaitForIdle();
            }
        }
    }
}
