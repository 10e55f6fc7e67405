// Stand-in for Android.Util.Log (Mono.Android): logcat is the developer's log, not the screen, so
// its lines go to stderr.
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }
}
