// Stand-in for Android.Graphics.Drawables.Drawable (Mono.Android): a drawable resource loaded for
// the window background.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(int resourceId)
        {
            ResourceId = resourceId;
            Bounds = new Rect();
        }

        internal int ResourceId { get; private set; }

        internal Rect Bounds { get; private set; }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds.Left = left;
            Bounds.Top = top;
            Bounds.Right = right;
            Bounds.Bottom = bottom;
        }
    }
}
