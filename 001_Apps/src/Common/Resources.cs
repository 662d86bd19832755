using Tizen.Applications;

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
        /// This is the same tag literal that the Log calls in the other files use.
        /// </summary>
        public const string LogTag = "AppsApplication";
        public const string LightPlatformThemeId = "org.tizen.default-light-theme";
        public const string DarkPlatformThemeId = "org.tizen.default-dark-theme";
    }
}
