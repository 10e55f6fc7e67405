// Stand-in for Android.Graphics (Mono.Android): Rect and Color as the head calls them.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public sealed class Rect : Java.Lang.Object
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }

    /// <summary>
    /// An ARGB colour, convertible to the int Android passes around.
    /// </summary>
    public struct Color
    {
        private readonly int argb;

        internal Color(int argb)
        {
            this.argb = argb;
        }

        /// <summary>
        /// Parses #RRGGBB or #AARRGGBB, as android.graphics.Color.parseColor does.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString == null || colorString.Length < 1 || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
            {
                throw new ArgumentException("Unknown color");
            }

            var value = long.Parse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (colorString.Length == 7)
            {
                value |= 0xFF000000L;
            }
            return new Color(unchecked((int)value));
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }
    }
}
