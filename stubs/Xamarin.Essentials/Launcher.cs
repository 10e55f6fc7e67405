// Stand-in for Xamarin.Essentials.Launcher (the served net10 build throws on Linux): called members only.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Hands a URI (such as tel:...) to the app that handles it, shown as one console line.
    /// </summary>
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException(nameof(uri));
            }
            Console.WriteLine($"[launcher] open {uri}");
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            return OpenAsync(uri.OriginalString);
        }
    }
}
