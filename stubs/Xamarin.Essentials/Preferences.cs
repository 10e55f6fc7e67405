// Stand-in for Xamarin.Essentials.Preferences (the served net10 build throws on Linux): called members only.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's key/value settings, kept in memory for the life of the process.
    /// </summary>
    public static class Preferences
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool Get(string key, bool defaultValue)
        {
            lock (values)
            {
                object value;
                if (values.TryGetValue(key, out value) && value is bool)
                {
                    return (bool)value;
                }
                return defaultValue;
            }
        }

        public static void Clear()
        {
            lock (values)
            {
                values.Clear();
            }
        }
    }
}
