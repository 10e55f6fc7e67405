// Stand-in for Xamarin.Essentials.VersionTracking (the served net10 build throws on Linux): called members only.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The installed app's version and build. Each run of the host is a fresh install, so this is
    /// its first launch ever; the host or a test may set any of the three.
    /// </summary>
    public static class VersionTracking
    {
        public static string CurrentVersion { get; set; } = "1.0";

        public static string CurrentBuild { get; set; } = "1";

        public static bool IsFirstLaunchEver { get; set; } = true;
    }
}
