// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts the
// Forms application, sends it its lifecycle and presents its MainPage.
using System;
using System.ComponentModel;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private global::Xamarin.Forms.Application application;
        private Platform platform;
        private LifecycleState previousState;
        private LifecycleState currentState;

        protected FormsAppCompatActivity()
        {
            previousState = LifecycleState.Uninitialized;
            currentState = LifecycleState.Uninitialized;
            PopupManager.Subscribe(this);
        }

        private enum LifecycleState
        {
            Uninitialized,
            OnCreate,
            OnStart,
            OnResume,
            OnPause,
            OnStop,
            OnRestart
        }

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        internal Platform Platform
        {
            get { return platform; }
        }

        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            this.application = application;
            global::Xamarin.Forms.Application.SetCurrentApplication(application);
            application.PropertyChanged += AppOnPropertyChanged;
            InternalSetPage(application.MainPage);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Application.ClearCurrent();

            previousState = currentState;
            currentState = LifecycleState.OnCreate;
            OnStateChanged();
        }

        protected override void OnStart()
        {
            base.OnStart();

            previousState = currentState;
            currentState = LifecycleState.OnStart;
            OnStateChanged();
        }

        protected override void OnResume()
        {
            base.OnResume();

            previousState = currentState;
            currentState = LifecycleState.OnResume;
            OnStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();

            previousState = currentState;
            currentState = LifecycleState.OnPause;
            OnStateChanged();
        }

        protected override void OnStop()
        {
            base.OnStop();

            previousState = currentState;
            currentState = LifecycleState.OnStop;
            OnStateChanged();
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            previousState = currentState;
            currentState = LifecycleState.OnRestart;
            OnStateChanged();
        }

        /// <summary>
        /// The back key: it closes an open dialog; otherwise the page shown may handle it, and if it
        /// does not, the activity goes to the background (false).
        /// </summary>
        internal bool PerformBackPressed()
        {
            if (PopupManager.DismissTopDialog())
            {
                return true;
            }
            return platform != null && platform.SendBackButtonPressed();
        }

        private void OnStateChanged()
        {
            if (application == null)
            {
                return;
            }

            if (previousState == LifecycleState.OnCreate && currentState == LifecycleState.OnStart)
            {
                application.SendStart();
            }
            else if (previousState == LifecycleState.OnStop && currentState == LifecycleState.OnRestart)
            {
                application.SendResume();
            }
            else if (previousState == LifecycleState.OnPause && currentState == LifecycleState.OnStop)
            {
                application.SendSleep();
            }
        }

        private void AppOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "MainPage")
            {
                InternalSetPage(application.MainPage);
            }
        }

        private void InternalSetPage(Page page)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            }

            if (platform == null)
            {
                platform = new Platform(this);
            }
            platform.SetPage(page);
        }
    }
}
