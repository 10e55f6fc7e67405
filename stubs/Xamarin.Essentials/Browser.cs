// Stand-in for Xamarin.Essentials.Browser (the served net10 build throws on Linux): called members only.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens a web page in the phone's browser, shown as one console line.
    /// </summary>
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException(nameof(uri));
            }
            Console.WriteLine($"[browser] open {uri}");
            return Task.CompletedTask;
        }
    }
}
