// Stand-in for Xamarin.Essentials.HapticFeedback (the served net10 build throws on Linux): called members only.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone's vibration, shown as one console line.
    /// </summary>
    public static class HapticFeedback
    {
        public static void Perform(HapticFeedbackType type)
        {
            Console.WriteLine($"[haptic] {type}");
        }
    }

    public enum HapticFeedbackType
    {
        Click,
        LongPress
    }
}
