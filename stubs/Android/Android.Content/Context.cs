// Stand-in for Android.Content.Context (Mono.Android): system services, permissions and services,
// as the head calls them.
using System;
using System.Collections.Generic;
using Android.Content.PM;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";

        private static readonly object PermissionsGate = new object();
        private static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        private static ContentResolver contentResolver;

        public ContentResolver ContentResolver
        {
            get { return contentResolver ?? (contentResolver = new ContentResolver()); }
        }

        /// <summary>
        /// One instance of each system service per process, whichever context asks.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return SystemServices.Get(name);
        }

        /// <summary>
        /// Runtime permissions start denied and are granted when the user answers a request.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission)
        {
            lock (PermissionsGate)
            {
                return GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        /// <summary>
        /// No service of the head is started through an intent, so there is none to start.
        /// </summary>
        public virtual ComponentName StartService(Intent service)
        {
            return null;
        }

        public virtual bool StopService(Intent name)
        {
            return false;
        }

        internal static void GrantPermission(string permission)
        {
            lock (PermissionsGate)
            {
                GrantedPermissions.Add(permission);
            }
        }
    }

    /// <summary>
    /// Answers the content queries the head makes (Settings.Secure).
    /// </summary>
    public sealed class ContentResolver : Java.Lang.Object
    {
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        internal ComponentName Component { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 67108864
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type)
        {
            ClassName = type.FullName;
        }

        internal string ClassName { get; private set; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    /// <summary>
    /// The process's system services, each created on first use.
    /// </summary>
    internal static class SystemServices
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        internal static Java.Lang.Object Get(string name)
        {
            lock (Gate)
            {
                Java.Lang.Object service;
                if (!Services.TryGetValue(name, out service))
                {
                    service = Create(name);
                    if (service != null)
                    {
                        Services[name] = service;
                    }
                }
                return service;
            }
        }

        private static Java.Lang.Object Create(string name)
        {
            switch (name)
            {
                case Context.InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                case Context.LocationService:
                    return new Android.Locations.LocationManager();
                case Context.NotificationService:
                    return new Android.App.NotificationManager();
                case Context.TelephonyService:
                    return new Android.Telephony.TelephonyManager();
                default:
                    return null;
            }
        }
    }
}
