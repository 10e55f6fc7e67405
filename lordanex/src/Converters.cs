using System;
using System.Globalization;
using Xamarin.Forms;

namespace lordanex
{
    /// <summary>
    /// Shows a bound text in upper case; null stays null.
    /// </summary>
    public class ToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Shows a bound text in lower case; null stays null.
    /// </summary>
    public class ToLowerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().ToLower();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// The behaviour DriveViewPage attaches to itself for its drive calendar.
    /// </summary>
    public class CalendarBehavior : Behavior<ContentPage>
    {
    }
}
