// Stand-in for Android.Widget (Mono.Android). The head names the namespace in usings and calls none
// of its members; the toast length is the only piece kept.
namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}
