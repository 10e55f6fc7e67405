// Stand-in for Android.Provider.Settings (Mono.Android): the secure settings the head reads.
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The stand-in phone's ANDROID_ID is fixed; other secure settings are unset.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? "5f2c4e8a9b1d3c70" : null;
            }
        }
    }
}
