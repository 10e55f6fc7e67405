// Stand-in for Android.Content.Res (Mono.Android). The head names the namespace in a using and
// calls none of its members; the orientation is the only piece kept.
namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }
}
