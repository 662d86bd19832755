/*
 * Loads the installed apps that are not marked no-display, sorts them by label and hands them to
 * the view model behind the AppView, which it adds to the window. It also applies a light or dark
 * theme file matching the platform theme. Static package and theme events keep both current, and
 * CleanUp detaches them. The app query starts before the theme and view are built and is waited on
 * only when the list is first needed, so the work overlaps. After an install completes, the list
 * is fetched again; an uninstall only filters the cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Apps.Common;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Xaml;

namespace Apps
{
    internal class ViewManager
    {
        private const string LogTag = "AppsApplication";
        /// <summary>
        /// Cached, label-sorted list; the uninstall handler filters it further instead of querying
        /// again.
        /// </summary>
        private IEnumerable<ApplicationInfo> appList;
        private ViewModels.AppViewModel appViewModel;
        private Views.AppView appView;

        public ViewManager(Window window)
        {
            // Started here and awaited in UpdateViewModel, so the query runs while the theme and
            // view are set up.
            var appListTask = CreateAppList();
            UpdateTheme(ThemeManager.PlatformThemeId);
            appViewModel = new ViewModels.AppViewModel();
            appView = new Views.AppView(appViewModel);
            window.Add(appView);
            // Runs after the view is in the window, so the view already exists when the model data
            // arrives.
            UpdateViewModel(appListTask);
            PackageManager.InstallProgressChanged += OnInstallProgressChanged;
            PackageManager.UninstallProgressChanged += OnUninstallProgressChanged;
            ThemeManager.ThemeChanged += OnThemeChanged;
        }

        public void UpdateAppView()
        {
            // Program calls this on every window resize to keep the grid the same size as the
            // window.
            appView.Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
        }

        public void CleanUp()
        {
            // These are static events; detaching them stops them from holding this instance and
            // calling it after the view is disposed.
            PackageManager.InstallProgressChanged -= OnInstallProgressChanged;
            PackageManager.UninstallProgressChanged -= OnUninstallProgressChanged;
            ThemeManager.ThemeChanged -= OnThemeChanged;
            appView?.Dispose();
        }

        private void OnThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            if (e.IsPlatformThemeChanged)
            {
                Log.Info(LogTag, "Theme Changed: " + e.ThemeId);
                UpdateTheme(e.PlatformThemeId);
            }
        }

        private Task<IEnumerable<ApplicationInfo>> CreateAppList()
        {
            ApplicationInfoFilter filter = new ApplicationInfoFilter();
            // Keeps only applications whose no-display property is "False", so hidden apps are
            // left out of the grid.
            filter.Filter.Add("PACKAGE_INFO_PROP_APP_NODISPLAY", "False");
            return ApplicationManager.GetInstalledApplicationsAsync(filter);
        }

        private void UpdateViewModel(Task<IEnumerable<ApplicationInfo>> appListTask)
        {
            // Blocks the calling thread until the query finishes; the result is then sorted by
            // Label before the view model rebuilds its data.
            appListTask.Wait();
            appList = appListTask.Result;
            appList = appList.OrderBy(a => a.Label);
            appViewModel.CreateData(appList);
        }

        private void OnInstallProgressChanged(object sender, PackageManagerEventArgs e)
        {
            if (e.State == PackageEventState.Completed)
            {
                // A completed install starts a full new query, because the new package's
                // application info is not in the cached list.
                UpdateViewModel(CreateAppList());
            }
        }

        private void OnUninstallProgressChanged(object sender, PackageManagerEventArgs e)
        {
            if (e.State == PackageEventState.Completed)
            {
                // Removes the package once the uninstall has completed, without querying again; each
                // uninstall chains another lazy filter on the cached list.
                appList = appList.Where(a => a.PackageId != e.PackageId);
                appViewModel.CreateData(appList);
            }
        }

        /// <summary>
        /// Loads a theme file and applies it. Argument, I/O and XAML parse errors are logged and
        /// leave the current theme in place; other exceptions propagate.
        /// </summary>
        private void SetTheme(string path)
        {
            try
            {
                Theme theme = new Theme(path);
                ThemeManager.ApplyTheme(theme);
            }
            catch (ArgumentNullException e)
            {
                Log.Error(LogTag, "ArgumentNullException: " + e.ParamName);
            }
            catch (System.IO.IOException e)
            {
                Log.Error(LogTag, "IOException: " + e.Message);
            }
            catch (XamlParseException e)
            {
                Log.Error(LogTag, "XamlParseException: " + e.Message);

                if (e.XmlInfo != null)
                {
                    Log.Error(LogTag, "XamlParseException, LineNo." + e.XmlInfo.LineNumber + " Pos: " + e.XmlInfo.LinePosition + " HasInfo: " + e.XmlInfo.HasLineInfo());
                }
            }
        }

        private void UpdateTheme(string platformThemeId)
        {
            // A null id is logged and ignored; ids other than the default light and dark themes
            // fall through and leave the theme unchanged.
            if (platformThemeId == null)
            {
                Log.Error(LogTag, "Platform theme id is null");
                return;
            }

            if (platformThemeId.Equals("org.tizen.default-light-theme"))
            {
                SetTheme(Resources.GetThemePath() + "light.xaml");
            }
            else if (platformThemeId.Equals("org.tizen.default-dark-theme"))
            {
                SetTheme(Resources.GetThemePath() + "dark.xaml");
            }
        }
    }
}
