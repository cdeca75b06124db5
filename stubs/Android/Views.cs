// Stand-in for Android.Views, Android.Widget and Android.Resource of Mono.Android: views that keep their
// id, visibility, children and layout params; Window keeps its flags; Toast writes a line to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android
{
    public static class Resource
    {
        public static class Attribute
        {
            public const int ProgressBarStyleLarge = 16842874;
        }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum WindowManagerFlags
    {
        NotTouchable = 0x10
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 0x10
    }

    public enum ScrollbarStyles
    {
        OutsideOverlay = 0x2000000
    }

    public enum Keycode
    {
        Back = 4,
        Enter = 66,
        Menu = 82
    }

    public class KeyEvent
    {
        public KeyEvent(Keycode keyCode)
        {
            KeyCode = keyCode;
        }

        public Keycode KeyCode { get; }
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        /// <summary>
        /// Flags are only stored here and change nothing else; on Android the window manager
        /// applies them, with NotTouchable, for one, blocking touches.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            Flags &= ~flags;
        }
    }

    public class View
    {
        public View(Context context)
        {
        }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index)
        {
            return _children[index];
        }

        public void AddView(View child)
        {
            _children.Add(child);
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            _children.Add(child);
        }

        internal override View Find(int id)
        {
            return base.Find(id) ?? _children.Select(child => child.Find(id)).FirstOrDefault(view => view != null);
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }

            public int Height { get; }
        }
    }
}

namespace Android.Widget
{
    public enum LayoutRules
    {
        CenterInParent = 13
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public List<LayoutRules> Rules { get; } = new List<LayoutRules>();

            public void AddRule(LayoutRules verb)
            {
                Rules.Add(verb);
            }
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        /// <summary>
        /// The attribute set and style are ignored here, unlike Android, which styles the bar from
        /// them.
        /// </summary>
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context)
        {
        }

        public int Max { get; set; }

        public int Progress { get; set; }
    }

    public class Toast
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The duration and context are ignored and Show prints at once; Android shows the text on
        /// screen for the chosen length.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("toast: " + _text);
        }
    }
}
