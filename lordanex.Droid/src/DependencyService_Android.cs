using System;
using System.Drawing;
using System.Net;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Text;
using lordanex.Models;
using lordanex.Droid;
using Android.Content.Res;
using Android.Provider;
using Java.Lang;
using Android.Telephony;
using Xamarin.Forms;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Acr.UserDialogs;
using Android.Locations;

[assembly: Xamarin.Forms.Dependency(typeof(DependencyService_Android))]

namespace lordanex.Droid
{
    /// <summary>
    /// Android implementation of IDependencyService, registered with the Xamarin.Forms
    /// DependencyService by the assembly attribute above.
    /// </summary>
    public class DependencyService_Android : Java.Lang.Object, IDependencyService
    {
        /// <summary>
        /// Holds the most recent dialog from BusyShow so BusyHide can close it. A second BusyShow
        /// replaces the reference, leaving the earlier dialog unreachable from here.
        /// </summary>
        IProgressDialog progress;

        /// <summary>
        /// Every toast lasts 3 seconds and shows subject and message joined by a space. Alert shows
        /// a dialog with a single button instead of a toast.
        /// </summary>
        public void ShowToast(string subject, string message, AppConstants.TypeOfToast toastType)
        {
            // Marshalled to the UI thread so callers on any thread can use it, for example the
            // push listener.
            Device.BeginInvokeOnMainThread(() =>
            {
                switch (toastType)
                {
                    case AppConstants.TypeOfToast.Success:
                        UserDialogs.Instance.Toast(
                            new ToastConfig(subject + " " + message)
                            .SetDuration(TimeSpan.FromSeconds(3))
                            .SetMessageTextColor(System.Drawing.Color.Black)
                            .SetBackgroundColor(System.Drawing.Color.FromArgb(220, 220, 220))
                        );
                        break;
                    case AppConstants.TypeOfToast.Warning:
                        UserDialogs.Instance.Toast(
                             new ToastConfig(subject + " " + message)
                            .SetDuration(TimeSpan.FromSeconds(3))
                            .SetMessageTextColor(System.Drawing.Color.Black)
                            .SetBackgroundColor(System.Drawing.Color.FromArgb(255, 242, 203))
                        );

                        break;
                    case AppConstants.TypeOfToast.Info:
                        UserDialogs.Instance.Toast(
                             new ToastConfig(subject + " " + message)
                            .SetDuration(TimeSpan.FromSeconds(3))
                            .SetMessageTextColor(System.Drawing.Color.Red)
                            .SetBackgroundColor(System.Drawing.Color.FromArgb(253, 232, 24))
                        );
                        break;
                    // The dialog task is not awaited, so ShowToast returns before the user
                    // dismisses it.
                    case AppConstants.TypeOfToast.Alert:
                        UserDialogs.Instance.AlertAsync(subject, message, "OKAY");
                        break;
                    // Any other type, including Notification from the push listener, gets the same
                    // styling as Success.
                    default:
                        UserDialogs.Instance.Toast(
                             new ToastConfig(subject + " " + message)
                            .SetDuration(TimeSpan.FromSeconds(3))
                            .SetMessageTextColor(System.Drawing.Color.Black)
                            .SetBackgroundColor(System.Drawing.Color.FromArgb(220, 220, 220))
                        );
                        break;
                }
            });
        }

        /// <summary>
        /// Returns the SIM operator name. When MainActivity.Instance is null the manager stays
        /// null, and the resulting exception makes the catch return "None".
        /// </summary>
        public string GetCarrierName()
        {
            try
            {
                MainActivity activity = MainActivity.Instance;
                TelephonyManager vTelephonyManager = null;
                if (activity != null)
                {
                    vTelephonyManager = (TelephonyManager)activity.GetSystemService(Context.TelephonyService);
                }
                return vTelephonyManager.SimOperatorName;
            }
            catch (System.Exception ex)
            {
                return "None";
            }
        }

        public bool IsPushEnabled()
        {
            return true;
        }

        /// <summary>
        /// Returns the first IPv4 address the host name resolves to, a loopback one only when there
        /// is no other, or null when it resolves to none.
        /// </summary>
        public string GetIPV4Address()
        {
            System.Net.IPAddress[] ipadds = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            var ipadd = ipadds?.Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).OrderBy(System.Net.IPAddress.IsLoopback).FirstOrDefault();
            if (ipadd != null)
            {
                return ipadd.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns the first IPv6 address the host name resolves to, a loopback one only when there
        /// is no other, or null when it resolves to none.
        /// </summary>
        public string GetIPV6Address()
        {
            System.Net.IPAddress[] ipadds = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            var ipadd = ipadds?.Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6).OrderBy(System.Net.IPAddress.IsLoopback).FirstOrDefault();
            if (ipadd != null)
            {
                return ipadd.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when there is no application context or the lookup throws.
        /// </summary>
        public string GetDeviceId()
        {
            try
            {
                // ANDROID_ID is an unique identifier that can be used to uniquely identify the device (and its user).
                string deviceId = string.Empty;
                var context = Android.App.Application.Context;
                if (context != null)
                {
                    deviceId = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
                }
                return deviceId;
            }
            catch (System.Exception ex)
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Shows toasts after 2, 4, 8, 16 and 32 one-second ticks. The timer keeps going only while
        /// the captured isRunning is true, because the lambda returns it after every tick.
        /// </summary>
        private void DataTimer(bool isRunning)
        {
            int runningTime = 0;

            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                runningTime += 1;

                switch (runningTime)
                {
                    case 2:
                        App.Toast("Running slow", AppConstants.TypeOfToast.Success, "top", 10);
                        break;
                    case 4:
                        App.Toast("Running slow (4 sec)", AppConstants.TypeOfToast.Success, "top", 10);
                        break;
                    case 8:
                        App.Toast("Running slow (8 sec)", AppConstants.TypeOfToast.Success, "top", 10);
                        break;
                    case 16:
                        App.Toast("Running slow (16 sec)", AppConstants.TypeOfToast.Success, "top", 10);
                        break;
                    case 32:
                        App.Toast("Running slow (32 sec)", AppConstants.TypeOfToast.Success, "top", 10);
                        break;
                }
                return isRunning;
            });

        }

        /// <summary>
        /// Calls made through IDependencyService reach this explicit implementation, not the
        /// private method above.
        /// </summary>
        void IDependencyService.DataTimer(bool isRunning)
        {
        }

        /// <summary>
        /// Only an exactly empty message gets the "Processing..." title. A null message does not.
        /// </summary>
        public async void BusyShow(string message)
        {
            // A dialog still showing is hidden first, as its reference is replaced below.
            progress?.Hide();
            progress = UserDialogs.Instance.Progress(message, null, null, true, MaskType.Black);

            if (progress != null)
            {
                if (message == string.Empty)
                {
                    progress.Title = "Processing...";
                }
                progress.Show();
            }
        }

        public void BusyHide()
        {
            if (progress != null)
            {
                progress.PercentComplete = 0;
                progress.Hide();
            }
        }

        /// <summary>
        /// GetMyMemoryState fills the passed info for the calling process. Importance is then
        /// compared against Foreground or the raw value 200.
        /// </summary>
        public bool IsForegrounded()
        {
            ActivityManager.RunningAppProcessInfo appProcessInfo = new ActivityManager.RunningAppProcessInfo();
            ActivityManager.GetMyMemoryState(appProcessInfo);
            return appProcessInfo.Importance == Android.App.Importance.Foreground || (int)appProcessInfo.Importance == 200;
        }
    }
}
