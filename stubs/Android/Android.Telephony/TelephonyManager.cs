// Stand-in for Android.Telephony.TelephonyManager (Mono.Android): the SIM of the stand-in phone.
namespace Android.Telephony
{
    public sealed class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// The operator name the emulator's SIM reports.
        /// </summary>
        public string SimOperatorName
        {
            get { return "Android"; }
        }
    }
}
