/*
 * Supplies a fixed row of quick-access buttons for home, settings and volume, each an AppInfoModel
 * whose icon comes from the current theme's image path. A platform theme change resets the
 * background color and rebuilds every icon URL from the model's Name. Each Name must therefore
 * match the base name of its icon file.
 */
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using TrayApplication.Common;
using TrayApplication.Models;
using Tizen;

namespace TrayApplication.ViewModels
{
    internal class QuickAccessViewModel : PropertyNotifier
    {
        private Color backgroundColor;
        private IEnumerable buttonsInfo;

        public QuickAccessViewModel()
        {
            // An empty list is set first because AddButtonsInfo casts and clears the current
            // ButtonsInfo before replacing it.
            ButtonsInfo = new List<object>();
            BackgroundColor = ThemeManager.PlatformThemeId == "org.tizen.default-dark-theme" ? Resources.DarkQuickAccessBackground : Resources.LightQuickAccessBackground;     
            AddButtonsInfo();
            ThemeManager.ThemeChanged += (object sender, ThemeChangedEventArgs e) =>
            {
                if (e.IsPlatformThemeChanged)
                {
                    Log.Info("Tray_Application", "Theme Changed: " + e.ThemeId);
                    UpdateTheme();
                }
            };
            Log.Info("Tray_Application", "QuickAccessViewModel");
        }

        /// <summary>
        /// These names double as icon file names, and buttons take them by index.
        /// </summary>
        private readonly List<string> AppNames = new List<string>() {
            "home", 
            "settings",
            "volume",
            "notifications",
            "gallery",
            "power",
        };

        private void AddButtonsInfo()
        {
            string path = Resources.GetCurrentThemePath();
            ((List<object>)ButtonsInfo).Clear();
            // The home button uses the homescreen id, for which AppLauncher sends the main
            // operation instead of the default one.
            List<object> buttonsInfo = new List<object>
            {
                new AppInfoModel(AppNames[0], "org.tizen.homescreen-efl", path + AppNames[0] + ".png"),
                new AppInfoModel(AppNames[1], "org.tizen.setting", path + AppNames[1] + ".png"),
                new AppInfoModel(AppNames[2], "org.tizen.volume", path + AppNames[2] + ".png"),
            };
            ButtonsInfo = buttonsInfo;
            Log.Info("Tray_Application", "Done Adding ButtonsInfo");
        }

        public void UpdateTheme()
        {
            BackgroundColor = ThemeManager.PlatformThemeId == "org.tizen.default-dark-theme" ? Resources.DarkQuickAccessBackground : Resources.LightQuickAccessBackground;
            string path = Resources.GetCurrentThemePath();
            foreach (var item in ButtonsInfo)
            {
                AppInfoModel appModel = (AppInfoModel)item;
                // For example, for the home entry the URL becomes the theme path followed by
                // home.png.
                appModel.IconUrl = path + appModel.Name + ".png";
            }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                SetProperty(ref backgroundColor, value, nameof(BackgroundColor));
            }
        }

        public IEnumerable ButtonsInfo
        {
            get { return buttonsInfo; }
            set
            {
                SetProperty(ref buttonsInfo, value, nameof(ButtonsInfo));
            }
        }
    }
}
