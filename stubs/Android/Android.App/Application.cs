// Stand-in for Android.App.Application (Mono.Android): the process's application object and its
// context.
using System.Threading;

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        private static Application current;

        /// <summary>
        /// The application context, one per process; it exists before any activity.
        /// </summary>
        public static Android.Content.Context Context
        {
            get { return LazyInitializer.EnsureInitialized(ref current, () => new Application()); }
        }
    }
}
