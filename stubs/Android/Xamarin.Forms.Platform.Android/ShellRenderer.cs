// Stand-in for Xamarin.Forms.Platform.Android.ShellRenderer, its toolbar appearance tracker
// interfaces and ExportRendererAttribute: the Shell's renderer, which applies the Shell's appearance
// to the toolbar, and the attribute that swaps in an app's own renderer.
using System;
using Android.Content;
using Xamarin.Forms;
using AToolbar = AndroidX.AppCompat.Widget.Toolbar;

[assembly: ExportRenderer(typeof(Shell), typeof(Xamarin.Forms.Platform.Android.ShellRenderer))]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target)
            : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ShellRenderer
    {
        private Shell shell;
        private AppearanceObserver observer;
        private IShellToolbarAppearanceTracker toolbarAppearanceTracker;
        private readonly IShellToolbarTracker toolbarTracker = new ShellToolbarTracker();

        /// <summary>
        /// The activity's context; the stand-in draws nothing with it.
        /// </summary>
        public ShellRenderer(Context context)
        {
        }

        internal AToolbar Toolbar { get; } = new AToolbar();

        /// <summary>
        /// The flyout's header, made from the Shell's header template as the flyout draws it.
        /// </summary>
        internal View FlyoutHeader { get; private set; }

        protected virtual IShellToolbarAppearanceTracker CreateToolbarAppearanceTracker()
        {
            return new ShellToolbarAppearanceTracker();
        }

        /// <summary>
        /// Takes the Shell it renders and applies its appearance to the toolbar now and whenever it
        /// changes.
        /// </summary>
        internal void SetElement(Shell element)
        {
            shell = element;
            FlyoutHeader = shell.FlyoutHeaderTemplate?.CreateContent() as View ?? shell.FlyoutHeader as View;
            if (FlyoutHeader != null)
            {
                FlyoutHeader.Parent = shell;
            }
            toolbarAppearanceTracker = CreateToolbarAppearanceTracker();
            observer = new AppearanceObserver(this);
            ((IShellController)shell).AddAppearanceObserver(observer, shell);
        }

        internal void Dispose()
        {
            if (shell != null && observer != null)
            {
                ((IShellController)shell).RemoveAppearanceObserver(observer);
            }
            toolbarAppearanceTracker?.Dispose();
            toolbarAppearanceTracker = null;
        }

        private void OnAppearanceChanged(ShellAppearance appearance)
        {
            if (toolbarAppearanceTracker == null)
            {
                return;
            }
            if (appearance == null)
            {
                toolbarAppearanceTracker.ResetAppearance(Toolbar, toolbarTracker);
            }
            else
            {
                toolbarAppearanceTracker.SetAppearance(Toolbar, toolbarTracker, appearance);
            }
        }

        private sealed class AppearanceObserver : IAppearanceObserver
        {
            private readonly ShellRenderer renderer;

            internal AppearanceObserver(ShellRenderer renderer)
            {
                this.renderer = renderer;
            }

            public void OnAppearanceChanged(ShellAppearance appearance)
            {
                renderer.OnAppearanceChanged(appearance);
            }
        }

        private sealed class ShellToolbarTracker : IShellToolbarTracker
        {
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The default tracker: the title takes the Shell's title colour, or white.
        /// </summary>
        private sealed class ShellToolbarAppearanceTracker : IShellToolbarAppearanceTracker
        {
            public void SetAppearance(AToolbar toolbar, IShellToolbarTracker toolbarTracker, ShellAppearance appearance)
            {
                var color = appearance.TitleColor.IsDefault ? Color.White : appearance.TitleColor;
                toolbar.SetTitleTextColor(global::Android.Graphics.Color.ParseColor(color.ToHex()));
            }

            public void ResetAppearance(AToolbar toolbar, IShellToolbarTracker toolbarTracker)
            {
                toolbar.SetTitleTextColor(global::Android.Graphics.Color.ParseColor("#FFFFFF"));
            }

            public void Dispose()
            {
            }
        }
    }

    public interface IShellToolbarAppearanceTracker : IDisposable
    {
        void SetAppearance(AToolbar toolbar, IShellToolbarTracker toolbarTracker, ShellAppearance appearance);

        void ResetAppearance(AToolbar toolbar, IShellToolbarTracker toolbarTracker);
    }

    /// <summary>
    /// The toolbar's tracker of the page shown; the appearance trackers receive it and the head
    /// calls none of its members.
    /// </summary>
    public interface IShellToolbarTracker : IDisposable
    {
    }
}
