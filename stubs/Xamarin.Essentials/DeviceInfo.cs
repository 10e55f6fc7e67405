// Stand-in for Xamarin.Essentials.DeviceInfo (the served net10 build throws on Linux): called members only.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A physical Android phone.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// Platform is fixed to Android here, unlike Xamarin.Essentials, which reports the platform
        /// the app runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceType DeviceType => DeviceType.Physical;
    }

    public readonly struct DevicePlatform
    {
        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right)
        {
            return left.name == right.name;
        }

        public static bool operator !=(DevicePlatform left, DevicePlatform right)
        {
            return left.name != right.name;
        }

        public override bool Equals(object obj)
        {
            return obj is DevicePlatform && ((DevicePlatform)obj).name == name;
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }

        public override string ToString()
        {
            return name ?? string.Empty;
        }
    }

    public enum DeviceType
    {
        Physical,
        Virtual
    }
}
