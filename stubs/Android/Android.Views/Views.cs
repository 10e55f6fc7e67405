// Stand-in for Android.Views (Mono.Android): the activity window and its decor view, as the head's
// keyboard watcher and background setting use them.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        private readonly View decorView = new View(Screen.WidthPixels, Screen.HeightPixels);

        public View DecorView
        {
            get { return decorView; }
        }
    }

    public class View : Java.Lang.Object
    {
        private readonly int width;
        private readonly int height;
        private readonly ViewTreeObserver viewTreeObserver = new ViewTreeObserver();
        private int keyboardHeight;

        internal View(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Drawable Background { get; set; }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// The decor view is the root of its window.
        /// </summary>
        public View RootView
        {
            get { return this; }
        }

        public ViewTreeObserver ViewTreeObserver
        {
            get { return viewTreeObserver; }
        }

        /// <summary>
        /// The visible frame is the window less the soft keyboard, while it is up.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            outRect.Left = 0;
            outRect.Top = 0;
            outRect.Right = width;
            outRect.Bottom = height - keyboardHeight;
        }

        /// <summary>
        /// The soft keyboard comes up over the lower two fifths of the window, or goes down, and
        /// the window is laid out again.
        /// </summary>
        internal void SetSoftKeyboard(bool shown)
        {
            keyboardHeight = shown ? height * 2 / 5 : 0;
            viewTreeObserver.DispatchOnGlobalLayout();
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;

        /// <summary>
        /// Raised after a layout pass, when the platform presents a page.
        /// </summary>
        internal void DispatchOnGlobalLayout()
        {
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The stand-in phone's display: 1080 x 2340 pixels at density 2.75 (440 dpi).
    /// </summary>
    internal static class Screen
    {
        internal const int WidthPixels = 1080;
        internal const int HeightPixels = 2340;
        internal const double Density = 2.75;

        /// <summary>
        /// The status bar (24 dp) and the navigation bar (48 dp) take this much of the height.
        /// </summary>
        internal const double SystemBarsDp = 72;
    }
}
