// Stand-in for Xamarin.Forms.Platform.Android.AppCompat.Platform and the page renderers: it presents
// the MainPage, creates the Shell's current content, sends Appearing/Disappearing as pages are shown
// and hidden, and shows each navigation as one console line.
using System;
using System.Linq;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class Platform
    {
        /// <summary>
        /// Shell's toolbar height in device-independent units.
        /// </summary>
        private const double ToolbarHeight = 56;

        private readonly FormsAppCompatActivity activity;
        private Page root;
        private Page pendingRoot;
        private Page shown;
        private ShellRenderer shellRenderer;
        private ShellContent failedContent;
        private bool attached;

        internal Platform(FormsAppCompatActivity activity)
        {
            this.activity = activity;
            MainThread.Current.AfterWork = Present;
        }

        /// <summary>
        /// The page on screen: the top modal page, or the current page of the containers.
        /// </summary>
        internal Page ShownPage
        {
            get { return shown; }
        }

        internal Page RootPage
        {
            get { return root; }
        }

        internal View FlyoutHeader
        {
            get { return shellRenderer?.FlyoutHeader; }
        }

        /// <summary>
        /// The first page is set at once; a later root replaces the old one after the current work,
        /// as the Android platform queues it.
        /// </summary>
        internal void SetPage(Page newRoot)
        {
            if (root == null)
            {
                SetPageInternal(newRoot);
                return;
            }

            pendingRoot = newRoot;
            MainThread.Current.Post(() =>
            {
                if (pendingRoot == newRoot)
                {
                    pendingRoot = null;
                    SetPageInternal(newRoot);
                }
            });
        }

        internal bool SendBackButtonPressed()
        {
            return root != null && root.SendBackButtonPressed();
        }

        private void SetPageInternal(Page newRoot)
        {
            if (root != null)
            {
                if (shown != null && shown != root)
                {
                    shown.SendDisappearing();
                }
                root.SendDisappearing();
                shellRenderer?.Dispose();
                shellRenderer = null;
            }

            root = newRoot;
            shown = null;
            attached = false;
            if (root == null)
            {
                return;
            }

            root.IsPlatformEnabled = true;
            var screen = Device.Info.ScaledScreenSize;
            root.Layout(new Rectangle(0, 0, screen.Width, screen.Height - global::Android.Views.Screen.SystemBarsDp));

            var shell = root as Shell;
            if (shell != null)
            {
                shellRenderer = CreateShellRenderer(shell);
                shellRenderer.SetElement(shell);
            }

            // The root's view is attached to the window after the work that set it (OnCreate on the
            // first start); that is when the page appears.
            var attaching = root;
            MainThread.Current.Post(() =>
            {
                if (root != attaching)
                {
                    return;
                }
                attached = true;
                CreateShellContent();
                root.SendAppearing();
                Present();
            });
        }

        private ShellRenderer CreateShellRenderer(Shell shell)
        {
            var handlerType = Registrar.Registered.GetHandlerType(shell.GetType());
            if (handlerType != null && typeof(ShellRenderer).IsAssignableFrom(handlerType))
            {
                return (ShellRenderer)Activator.CreateInstance(handlerType, activity);
            }
            return new ShellRenderer(activity);
        }

        /// <summary>
        /// Runs after every piece of main-thread work: when the page on screen has changed, the
        /// hidden one gets Disappearing and the new one Appearing, and the navigation is printed.
        /// </summary>
        private void Present()
        {
            if (root == null || !attached)
            {
                return;
            }

            CreateShellContent();
            var page = FindShownPage(root);
            if (page == shown)
            {
                return;
            }

            if (shown != null && shown != root)
            {
                shown.SendDisappearing();
            }
            shown = page;
            if (page == null)
            {
                return;
            }

            if (page != root)
            {
                page.IsPlatformEnabled = true;
                var screen = Device.Info.ScaledScreenSize;
                var height = screen.Height - global::Android.Views.Screen.SystemBarsDp;
                if (root is Shell && Shell.GetNavBarIsVisible(page))
                {
                    height -= ToolbarHeight;
                }
                page.Layout(new Rectangle(0, 0, screen.Width, height));
                page.SendAppearing();
            }

            var shell = root as Shell;
            var location = shell != null && shell.CurrentState != null ? shell.CurrentState.Location + " " : string.Empty;
            Console.WriteLine("[nav] " + location + page.GetType().Name);
            activity.Window.DecorView.ViewTreeObserver.DispatchOnGlobalLayout();
        }

        /// <summary>
        /// The Shell's renderer creates the page of the current ShellContent when it is shown. A
        /// page whose creation threw is reported once and not tried again until another content is
        /// shown.
        /// </summary>
        private void CreateShellContent()
        {
            var shell = root as Shell;
            var content = shell?.CurrentItem?.CurrentItem?.CurrentItem;
            if (content == null || content == failedContent)
            {
                return;
            }

            failedContent = null;
            try
            {
                ((IShellContentController)content).GetOrCreateContent();
            }
            catch (Exception ex)
            {
                // On a phone the app would end here; the Shell is left showing no page.
                failedContent = content;
                MainThread.PrintCrash(ex);
            }
        }

        private static Page FindShownPage(Page page)
        {
            var modal = page.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                page = modal;
            }

            var container = page as IPageContainer<Page>;
            while (container != null && container.CurrentPage != null && container.CurrentPage != page)
            {
                page = container.CurrentPage;
                container = page as IPageContainer<Page>;
            }
            return page;
        }
    }
}
