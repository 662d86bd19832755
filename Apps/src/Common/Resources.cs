using Tizen.Applications;
using Tizen.NUI;

namespace Apps.Common
{
    /// <summary>
    /// The Resources class provides paths to theme and image directories.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Gets the path to the theme directory.
        /// </summary>
        /// <returns>Returns the string representing the path to the theme directory.</returns>
        public static string GetThemePath()
        {
            // The folder name is appended directly to the resource directory path, so the returned
            // path ends with a slash.
            return Application.Current.DirectoryInfo.Resource + "themes/";
        }

        /// <summary>
        /// An image path where images of png format will be stored for uses.
        /// </summary>
        public static string GetImagePath()
        {
            return Application.Current.DirectoryInfo.Resource + "images/";
        }

        /// <summary>
        /// The current platform theme's icon folder, themes/dark/ or else themes/light/.
        /// </summary>
        public static string GetCurrentThemePath()
        {
            return GetThemePath() + (ThemeManager.PlatformThemeId == DarkPlatformThemeId ? "dark/" : "light/");
        }

        /// <summary>
        /// This is the same tag literal that the Log calls in the other files use.
        /// </summary>
        public const string LogTag = "AppsApplication";
        public const string LightPlatformThemeId = "org.tizen.default-light-theme";
        public const string DarkPlatformThemeId = "org.tizen.default-dark-theme";

        // Backgrounds of the tray's app row and quick-access bar in each theme.
        public static readonly Color LightApplicationsBackground = new Color(0.98f, 0.98f, 0.98f, 1.0f);
        public static readonly Color DarkApplicationsBackground = new Color(0.09f, 0.09f, 0.11f, 1.0f);
        public static readonly Color LightQuickAccessBackground = new Color(0.91f, 0.91f, 0.93f, 1.0f);
        public static readonly Color DarkQuickAccessBackground = new Color(0.16f, 0.16f, 0.19f, 1.0f);
    }
}
