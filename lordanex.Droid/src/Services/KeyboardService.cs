using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using lordanex.Services;
using System;
using Acr.UserDialogs;

[assembly: Xamarin.Forms.Dependency(typeof(lordanex.Droid.Services.KeyboardService))]

namespace lordanex.Droid.Services
{
    /// <summary>
    /// Raises KeyboardIsShown and KeyboardIsHidden only on a change of state, tracked in wasShown.
    /// It hooks MainActivity's layout in the constructor, so MainActivity.Instance must exist
    /// first.
    /// </summary>
    public class KeyboardService : IKeyboardService
    {
        public event EventHandler KeyboardIsShown;
        public event EventHandler KeyboardIsHidden;

        Android.Views.InputMethods.InputMethodManager inputMethodManager;

        public KeyboardService()
        {
            GetInputMethodManager();
            SubscribeEvents();
        }

        bool wasShown;
        public void OnGlobalLayout(object sender, EventArgs args)
        {
            GetInputMethodManager();

            if (!this.wasShown && this.IsCurrentlyShown())
            {
                this.KeyboardIsShown?.Invoke(this, EventArgs.Empty);
                this.wasShown = true;
            }
            else if (this.wasShown && !this.IsCurrentlyShown())
            {
                this.KeyboardIsHidden?.Invoke(this, EventArgs.Empty);
                this.wasShown = false;
            }
        }

        /// <summary>
        /// Treats the keyboard as open when the visible frame ends more than 200 px above the root
        /// view's bottom. For example, a root height of 2000 and a frame bottom of 1200 give 800,
        /// which counts as shown.
        /// </summary>
        private bool IsCurrentlyShown()
        {
            var r = new Android.Graphics.Rect();
            var activityRoot = MainActivity.Instance.Window.DecorView;
            activityRoot.GetWindowVisibleDisplayFrame(r);

            int heightDiff = activityRoot.RootView.Height - r.Bottom;
            if (heightDiff > 200)
            {
                //keyboard is shown
                return true;
            }

            return false;
        }

        private void GetInputMethodManager()
        {
            // Fetched again when the Java object behind the cached wrapper has been released.
            if (inputMethodManager == null || inputMethodManager.Handle == IntPtr.Zero)
                inputMethodManager = (Android.Views.InputMethods.InputMethodManager)MainActivity.Instance.GetSystemService(Context.InputMethodService);
        }

        private void SubscribeEvents()
        {
            MainActivity.Instance.Window.DecorView.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
        }
    }
}
