/*
 * Hosts the app as a NUI application with a transparent window that is sized to half the display
 * and placed above a tray area, and that shows the installed-app grid built by ViewManager.
 * OnCreate sets up the window and computes its size before its position, because the position uses
 * the new size. It then hooks key and resize events and creates the ViewManager. On a resize, size
 * and position are recomputed only when the orientation differs from the stored one, while the
 * view is always resized to match. Back or Escape ends the app, and OnTerminate releases the
 * ViewManager's subscriptions and view.
 */
using System.Collections.Generic;
using Apps.Common;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Window = Tizen.NUI.Window;

namespace Apps
{
    public class Program : NUIApplication
    {
        private const string LogTag = "AppsApplication";
        private const int TrayApplicationHeight = 360;
        private ViewManager viewManager;
        private Window window;
        /// <summary>
        /// Last orientation seen; OnWindowResized compares against it to detect rotation.
        /// </summary>
        private Window.WindowOrientation orientation;

        /// <summary>
        /// The size, position and border given here are only the initial window settings; OnCreate
        /// replaces the size and position with values computed from the display.
        /// </summary>
        public Program() : base(new Size2D(960, 540), new Position2D(480, 170), NUIApplication.ThemeOptions.PlatformThemeEnabled, new Views.CustomBorder())
        {
        }

        protected override void OnCreate()
        {
            Log.Info(LogTag, "Program OnCreate");
            base.OnCreate();

            window = Window.Instance;
            window.SetTransparency(true);

            var supportedOrientations = new List<Window.WindowOrientation>
            {
                Window.WindowOrientation.Landscape,
                Window.WindowOrientation.LandscapeInverse,
                Window.WindowOrientation.NoOrientationPreference,
                Window.WindowOrientation.Portrait,
                Window.WindowOrientation.PortraitInverse
            };
            window.SetAvailableOrientations(supportedOrientations);
            orientation = window.GetCurrentOrientation();

            // Size must be set first, because UpdateWindowPosition centers and offsets using
            // window.WindowSize.
            UpdateWindowSize();
            UpdateWindowPosition();

            window.BackgroundColor = Color.Transparent;
            window.KeyEvent += OnKeyEvent;
            window.Resized += OnWindowResized;

            // Created after the window is configured; its view is added to this window at the
            // window's current size.
            viewManager = new ViewManager(window);

            Log.Info(LogTag, "Show Window");
        }

        protected override void OnTerminate()
        {
            Log.Info(LogTag, "On App Terminate");
            viewManager.CleanUp();
            base.OnTerminate();
        }

        /// <summary>
        /// Makes the window half the display in each axis, minus 48 sp of height; in portrait the
        /// display axes are swapped so the window keeps a landscape shape. For a 1920x1080
        /// landscape display where 48 sp converts to 48 px, the window becomes 960x492.
        /// </summary>
        private void UpdateWindowSize()
        {
            int width;
            int height;

            if (DeviceInfo.IsPortrait)
            {
                width = DeviceInfo.DisplayHeight / 2;
                height = DeviceInfo.DisplayWidth / 2;
            }
            else
            {
                width = DeviceInfo.DisplayWidth / 2;
                height = DeviceInfo.DisplayHeight / 2;
            }

            window.WindowSize = new Size2D(width, height - GraphicsTypeExtensions.SpToPx(48));
            Log.Info(LogTag, "width is: " + window.WindowSize.Width);
            Log.Info(LogTag, "height is: " + window.WindowSize.Height);
        }

        private void UpdateWindowPosition()
        {
            int x;
            int y;
            if (DeviceInfo.IsPortrait)
            {
                x = (DeviceInfo.DisplayWidth - window.WindowSize.Width) / 2;
                y = (DeviceInfo.DisplayHeight - window.WindowSize.Height) / 2;
            }
            else
            {
                x = (DeviceInfo.DisplayWidth - window.WindowSize.Width) / 2;
                // Places the window's bottom 360 sp above the display's bottom edge, leaving room
                // for the tray. Continuing the 1920x1080 example at 1 px per sp: y = 1080 - 492 -
                // 360 = 228, and x = (1920 - 960) / 2 = 480.
                y = DeviceInfo.DisplayHeight - window.WindowSize.Height - GraphicsTypeExtensions.SpToPx(TrayApplicationHeight);

                // A tall window on a short display gives a negative y; it is clamped so the top of
                // the window stays on screen.
                if (y < 0)
                {
                    Log.Debug(LogTag, "Setting position Y: " + y + " as 0");
                    y = 0;
                }
            }

            window.WindowPosition = new Position2D(x, y);
            Log.Info(LogTag, "position X is: " + window.WindowPosition.X);
            Log.Info(LogTag, "position Y is: " + window.WindowPosition.Y);
        }

        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only the key-down state is checked, so one press exits once rather than on both down
            // and up.
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape"))
            {
                Exit();
            }
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            var currentOrientation = window.GetCurrentOrientation();

            Log.Debug(LogTag, "Resized Event");
            if (orientation != currentOrientation)
            {
                Log.Debug(LogTag, "orientation changed");

                // Display dimensions are refreshed first, because both Update methods below read
                // them.
                DeviceInfo.UpdateDeviceInfo();
                // Stored before resizing, so any further Resized event with the same orientation
                // skips this branch.
                orientation = currentOrientation;
                UpdateWindowSize();
                UpdateWindowPosition();
            }

            // Runs on every resize, not just on rotation, so the app view always fills the window.
            viewManager.UpdateAppView();
        }

        static void Main(string[] args)
        {
            Log.Info(LogTag, "Main statrted");
            var app = new Program();
            app.Run(args);
            Log.Info(LogTag, "Main ended");
        }
    }
}
