// Stand-in for Android.Views.InputMethods.InputMethodManager (Mono.Android): the keyboard service
// the head fetches. No soft keyboard is shown here, so it has nothing to do.
namespace Android.Views.InputMethods
{
    public sealed class InputMethodManager : Java.Lang.Object
    {
    }
}
