/*
 * Caches the display width and height and keeps them matched to the window orientation. The two
 * values are swapped whenever the orientation moves between the portrait group and the landscape
 * group. The static constructor reads the window size once and reconciles it with the reported
 * orientation. After that the sizes change only by swapping, so UpdateDeviceInfo must be called
 * after each rotation for DisplayWidth, DisplayHeight and IsPortrait to stay correct.
 */
using WindowOrientation = Tizen.NUI.Window.WindowOrientation;

namespace TrayApplication.Common
{
    public static class DeviceInfo
    {
        public static bool IsPortrait { get; private set; }
        private static int width;
        private static int height;
        private static WindowOrientation orientation;

        static DeviceInfo()
        {
            width = Tizen.NUI.Window.Instance.Size.Width;
            height = Tizen.NUI.Window.Instance.Size.Height;
            // A square window counts as landscape here, because equal sides fail the strict
            // comparison.
            IsPortrait = width < height;
            orientation = Tizen.NUI.Window.Instance.GetCurrentOrientation();
            // If the reported orientation disagrees with the measured shape, the values are
            // swapped; for example a 1920x1080 size reported as Portrait becomes width 1080 and
            // height 1920, with IsPortrait true.
            if (orientation == WindowOrientation.Portrait || orientation == WindowOrientation.PortraitInverse)
            {
                if (!IsPortrait)
                {
                    ToggleOrientation();
                }
            }
            else if (IsPortrait)
            {
                ToggleOrientation();
            }
        }

        public static void UpdateDeviceInfo()
        {
            WindowOrientation currentOrientation = Tizen.NUI.Window.Instance.GetCurrentOrientation();
            // Only a change between groups swaps the sizes; Portrait to PortraitInverse, or
            // Landscape to LandscapeInverse, leaves them as they are.
            if (orientation == WindowOrientation.Portrait || orientation == WindowOrientation.PortraitInverse)
            {
                if (currentOrientation == WindowOrientation.Landscape || currentOrientation == WindowOrientation.LandscapeInverse)
                {
                    ToggleOrientation();
                }
            }
            else
            {
                if (currentOrientation == WindowOrientation.Portrait || currentOrientation == WindowOrientation.PortraitInverse)
                {
                    ToggleOrientation();
                }
            }
            orientation = currentOrientation;
        }

        private static void ToggleOrientation()
        {
            int tempHeight = height;
            height = width;
            width = tempHeight;
            IsPortrait = !IsPortrait;
        }

        public static int DisplayWidth
        {
            get { return width; }
        }

        public static int DisplayHeight
        {
            get { return height; }
        }
    }
}
