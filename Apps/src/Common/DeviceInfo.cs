using Tizen;
using Tizen.NUI;
using Tizen.System;

namespace Apps.Common
{
    /// <summary>
    /// It gives the device information.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// Determines whether the current orientation is portrait.
        /// </summary>
        public static bool IsPortrait { get; private set; }

        /// <summary>
        /// Gets the display width.
        /// </summary>
        /// <returns></returns>
        public static int DisplayWidth => width;

        /// <summary>
        /// Gets the display height.
        /// </summary>
        /// <returns></returns>
        public static int DisplayHeight => height;

        /// <summary>
        /// Reads the screen size once from system information. If either key cannot be read, both
        /// fall back to 1920 x 1080 so width and height stay a matching pair.
        /// </summary>
        static DeviceInfo()
        {
            var isWidthSuccess = Information.TryGetValue<int>(WidthKey, out width);
            var isHeightSuccess = Information.TryGetValue<int>(HeightKey, out height);

            if (!isHeightSuccess || !isWidthSuccess)
            {
                width = 1920;
                height = 1080;
                Log.Debug("AppsApplication", "Width and height are not available , setting default size as 1920 x 1080");
            }
            // The starting orientation is stored so UpdateDeviceInfo can tell when the window
            // crosses between portrait and landscape.
            orientation = Window.Instance.GetCurrentOrientation();
            IsPortrait = orientation == Window.WindowOrientation.Portrait || orientation == Window.WindowOrientation.PortraitInverse;
        }

        /// <summary>
        /// Updates the device information based on the current window orientation.
        /// </summary>
        public static void UpdateDeviceInfo()
        {
            var currentOrientation = Window.Instance.GetCurrentOrientation();
            // Width and height are swapped only when the orientation moves between the portrait
            // and landscape families. Turning to the inverse of the same family keeps them.
            // Example: 1920 x 1080 in Landscape becomes 1080 x 1920 after a turn to Portrait.
            if (orientation == Window.WindowOrientation.Portrait || orientation == Window.WindowOrientation.PortraitInverse)
            {
                if (currentOrientation == Window.WindowOrientation.Landscape || currentOrientation == Window.WindowOrientation.LandscapeInverse)
                {
                    ToggleOrientation();
                }
            }
            else
            {
                if (currentOrientation == Window.WindowOrientation.Portrait || currentOrientation == Window.WindowOrientation.PortraitInverse)
                {
                    ToggleOrientation();
                }
            }
            // Stored even when nothing was swapped, so the next call compares against the latest
            // orientation.
            orientation = currentOrientation;
        }

        /// <summary>
        /// This method will toggle the orientation and swap the width height values.
        /// </summary>
        private static void ToggleOrientation()
        {
            var tempHeight = height;
            height = width;
            width = tempHeight;
            IsPortrait = !IsPortrait;
        }

        private static int width, height;
        private static Window.WindowOrientation orientation;

        //// Constants representing keys for retrieving width and height information.
        private const string WidthKey = "tizen.org/feature/screen.width";
        private const string HeightKey = "tizen.org/feature/screen.height";
    }
}
