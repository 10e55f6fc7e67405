using System;
using System.Globalization;

namespace lordanex.Helpers
{
    /// <summary>
    /// Date conversions between the server's UTC times and a location's local time.
    /// </summary>
    public static class DateHelper
    {
        /// <summary>
        /// timeOffset is the location's offset from UTC in hours.
        /// </summary>
        public static DateTime ConvertUtcToLocal(DateTime utc, int timeOffset)
        {
            return DateTime.SpecifyKind(utc, DateTimeKind.Unspecified).AddHours(timeOffset);
        }

        /// <summary>
        /// Reads a date as the app writes it (invariant or current culture); an unreadable text
        /// gives DateTime.MinValue.
        /// </summary>
        public static DateTime ParseDateTime(string text)
        {
            DateTime result;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return DateTime.MinValue;
        }
    }
}
