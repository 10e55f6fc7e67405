// Stand-in for Android.Views.InputMethods.InputMethodManager (Mono.Android): the keyboard service
// the head fetches. The head calls none of its members.
namespace Android.Views.InputMethods
{
    public sealed class InputMethodManager : Java.Lang.Object
    {
    }
}
