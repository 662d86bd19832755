/*
 * Turns the application's window into a transparent strip across the bottom of the display and
 * hosts MainView in it. OnCreate sets up and places the window through UpdateWindow, opens
 * AppScoreDataBase and builds MainView. Only after that does it hook the launch and resize events,
 * because both handlers call into mainView. After a launch hides the view, OnResume shows it
 * again, and OnTerminate closes the database. A resize redoes DeviceInfo and the window placement
 * only when the orientation has changed, but it always lets MainView update.
 */
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using TrayApplication.Common;
using TrayApplication.Core;
using TrayApplication.Views;

namespace TrayApplication
{
    /// <summary>
    /// Entry point; the tray spans the bottom of the display and slides away after a launch.
    /// </summary>
    public class Program : NUIApplication
    {
        private const string LogTag = "Tray_Application";

        /// <summary>
        /// The app row (189 sp) over the quick-access bar (124 sp).
        /// </summary>
        private const int TrayHeight = 189 + 124;

        private Window window;
        /// <summary>
        /// The orientation the window was last placed for; OnWindowResized compares the current
        /// orientation against it.
        /// </summary>
        private Window.WindowOrientation orientation;
        private MainView mainView;

        public Program() : base(ThemeOptions.PlatformThemeEnabled)
        {
        }

        protected override void OnCreate()
        {
            Log.Info(LogTag, "Program OnCreate");
            base.OnCreate();

            window = Window.Instance;
            window.SetTransparency(true);
            window.BackgroundColor = Color.Transparent;
            window.SetAvailableOrientations(new List<Window.WindowOrientation>
            {
                Window.WindowOrientation.Landscape,
                Window.WindowOrientation.LandscapeInverse,
                Window.WindowOrientation.NoOrientationPreference,
                Window.WindowOrientation.Portrait,
                Window.WindowOrientation.PortraitInverse
            });
            orientation = window.GetCurrentOrientation();
            // DeviceInfo reads the display size from the window, so it is read here, before the
            // window is resized to the tray.
            UpdateWindow();

            AppScoreDataBase.InitializeDataBase();
            mainView = new MainView();
            window.Add(mainView);
            AppLauncher.AppLaunched += (object sender, System.EventArgs e) => mainView.HideView();
            window.Resized += OnWindowResized;
        }

        protected override void OnResume()
        {
            base.OnResume();
            mainView.ShowView();
        }

        protected override void OnTerminate()
        {
            Log.Info(LogTag, "On App Terminate");
            AppScoreDataBase.Disconnect();
            base.OnTerminate();
        }

        private void UpdateWindow()
        {
            window.WindowSize = new Size2D(DeviceInfo.DisplayWidth, TrayHeight.SpToPx());
            // This puts the strip's bottom edge on the display's bottom edge: at a 1:1 sp scale on
            // a display 1080 pixels high, 1080 - 313 gives y = 767.
            window.WindowPosition = new Position2D(0, DeviceInfo.DisplayHeight - TrayHeight.SpToPx());
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            var currentOrientation = window.GetCurrentOrientation();
            if (orientation != currentOrientation)
            {
                // This must run before UpdateWindow, which places the window from DeviceInfo's
                // display size.
                DeviceInfo.UpdateDeviceInfo();
                orientation = currentOrientation;
                UpdateWindow();
            }

            mainView.UpdateView();
        }

        static void Main(string[] args)
        {
            var app = new Program();
            app.Run(args);
        }
    }
}
