// Stand-in for Acr.UserDialogs.ToastConfig (the package needs an Android activity): called members only.
using System;
using System.Drawing;

namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        internal string Message { get; }

        internal TimeSpan Duration { get; private set; }

        internal Color? MessageTextColor { get; private set; }

        internal Color? BackgroundColor { get; private set; }

        public ToastConfig SetDuration(TimeSpan duration)
        {
            Duration = duration;
            return this;
        }

        public ToastConfig SetMessageTextColor(Color color)
        {
            MessageTextColor = color;
            return this;
        }

        public ToastConfig SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
            return this;
        }
    }
}
