// Stand-in for Xamarin.Essentials.DeviceDisplay (the served net10 build throws on Linux): called members only.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A phone-size portrait screen: 1080 x 2340 pixels at density 2.75 (about 393 x 851 units).
    /// </summary>
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.75);
    }

    public readonly struct DisplayInfo
    {
        internal DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }
}
