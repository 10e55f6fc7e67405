// Stand-in for Acr.UserDialogs.UserDialogs (the package needs an Android activity): called members only.
using System;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        private static Func<object> topActivityFactory;

        /// <summary>
        /// Takes the function that gives the current top activity. The console dialogs draw on no
        /// activity, so it is only kept.
        /// </summary>
        public static void Init(Func<object> topActivityFactory)
        {
            UserDialogs.topActivityFactory = topActivityFactory;
        }

        public static IUserDialogs Instance { get; } = new ConsoleUserDialogs();
    }
}
