// Stands in for the device part of Xamarin.Essentials' DeviceDisplay (the served assembly only
// throws on this machine). The screen is the device's: a 1080x1920 px portrait phone screen unless
// the device program sets MainDisplayInfo.
namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public enum DisplayRotation
    {
        Unknown = 0,
        Rotation0 = 1,
        Rotation90 = 2,
        Rotation180 = 3,
        Rotation270 = 4
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        /// <summary>
        /// In pixels.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// In pixels.
        /// </summary>
        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; } =
            new DisplayInfo(1080, 1920, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }
}
