// Stand-in for Xamarin.Essentials.Platform (the served net10 build throws on Linux): called members only.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Takes the Android activity and its saved state as plain objects, so this assembly does
        /// not depend on the Android stand-in. None of the stand-in's features needs the activity.
        /// </summary>
        public static void Init(object activity, object bundle)
        {
        }
    }
}
