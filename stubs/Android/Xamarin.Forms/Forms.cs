// Stand-in for Xamarin.Forms.Forms (Xamarin.Forms.Platform.Android) and Xamarin.FormsMaps
// (Xamarin.Forms.Maps.Android): Init installs the platform services, the device info and the
// renderer and dependency registrations, as on a phone.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Runs on the main thread, from the activity's OnCreate.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            var mainThread = MainThread.Current;

            Color.SetAccent(Color.FromHex("#FF4081"));
            Device.PlatformServices = new AndroidPlatformServices(mainThread);
            Device.Info = new AndroidDeviceInfo();
            Ticker.SetDefault(null);

            if (!IsInitialized)
            {
                // Finds the ExportRenderer attributes and, through DependencyService, the
                // Dependency attributes of every loaded assembly: the app's, its head's and this one.
                Registrar.RegisterAll(new[]
                {
                    typeof(ExportRendererAttribute),
                    typeof(ExportFontAttribute)
                });
            }

            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            IsInitialized = true;
        }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        /// <summary>
        /// On a phone this registers the map renderers and the geocoder. The maps here are plain
        /// Forms views with nothing to render, so there is nothing to register.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
        }
    }
}
