// Stand-in for Xamarin.Essentials.PhoneDialer (the served net10 build throws on Linux): called members only.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the phone's dialler with the number, shown as one console line.
    /// </summary>
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            Console.WriteLine($"[phone] dial {number}");
        }
    }
}
