// Stand-in for Android.Text (Mono.Android). The head names the namespace in a using and calls none
// of its members; the input type is the only piece kept.
namespace Android.Text
{
    public enum InputTypes
    {
        ClassText = 1
    }
}
