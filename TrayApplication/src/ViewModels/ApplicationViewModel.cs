/*
 * Supplies the application buttons bound to the tray: the top-scored apps from AppScoreDataBase
 * followed by a fixed Apps entry that is always last. The button count is capped at 4 in portrait
 * and 6 in landscape. One slot goes to the Apps entry, so ReadData is asked for one row fewer. The
 * list is rebuilt when the database raises an update or UpdateViewModel is called, and a platform
 * theme change swaps the background color and the Apps icon. AppInfoModel objects are cached by
 * app id and reused across rebuilds.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Tizen.NUI;
using Tizen.NUI.Binding;
using TrayApplication.Common;
using TrayApplication.Models;
using TrayApplication.Core;
using Tizen;

namespace TrayApplication.ViewModels
{
    internal class ApplicationViewModel : PropertyNotifier
    {
        private Dictionary<string, int> appScoreData;
        /// <summary>
        /// Entries are added and never removed, so a model built once is reused by every later
        /// rebuild.
        /// </summary>
        private Dictionary<string, AppInfoModel> appInfoModelDictionary;
        private const string AppsId = "org.tizen.Apps";
        private const int maxAppsPortrait = 4;
        private const int maxAppsLandscape = 6;

        private int appsCount;
        private int maxAppsCount;
        private Color backgroundColor;
        private IEnumerable buttonsInfo;
        private ICommand appRemoveCommand;

        public ApplicationViewModel(int appsCount)
        {
            maxAppsCount = DeviceInfo.IsPortrait ? maxAppsPortrait : maxAppsLandscape;
            // For example, a request for 10 in portrait becomes 4; ReadData(3) returns up to 3
            // apps, and with the Apps entry ButtonsInfo holds up to 4 entries.
            this.appsCount = appsCount < maxAppsCount ? appsCount : maxAppsCount;
            appScoreData = AppScoreDataBase.ReadData(this.appsCount - 1);
            // The dark platform theme id selects the dark background; any other theme uses the
            // light one.
            BackgroundColor = ThemeManager.PlatformThemeId == "org.tizen.default-dark-theme" ? Resources.DarkApplicationsBackground : Resources.LightApplicationsBackground;
            appInfoModelDictionary = new Dictionary<string, AppInfoModel>();
            AddAppsApplication();
            AddButtonsInfo();
            AppRemoveCommand = new Command(OnAppRemove);
            AppScoreDataBase.OnDatabaseUpdate += OnDatabaseUpdate;

            ThemeManager.ThemeChanged += (object sender, ThemeChangedEventArgs e) =>
            {
                if (e.IsPlatformThemeChanged)
                {
                    Log.Info("Tray_Application", "Theme Changed: " + e.ThemeId);
                    UpdateTheme();
                }
            };
            Log.Info("Tray_Application", "ApplicationViewModel");
        }

        private void OnDatabaseUpdate(object sender, System.EventArgs e)
        {
            UpdateButtonsInfo();
        }
        private void AddAppsApplication()
        {
            AppInfoModel apps = new AppInfoModel("Apps", AppsId, Resources.GetCurrentThemePath() + "apps.png");
            appInfoModelDictionary.Add(AppsId, apps);
        }

        private void CreateAppInfoModel(string appId)
        {
            // The label and icon path come from the installed application's info, which is
            // disposed once the model holds them.
            Tizen.Applications.ApplicationInfo appInfo = new Tizen.Applications.ApplicationInfo(appId);
            AppInfoModel appInfoModel = new AppInfoModel(appInfo.Label, appId, appInfo.IconPath);
            appInfoModelDictionary.Add(appId, appInfoModel);
            appInfo.Dispose();
        }

        private void AddButtonsInfo()
        {
            List<object> buttonsInfo = new List<object>();
            foreach (var app in appScoreData)
            {
                if (!appInfoModelDictionary.ContainsKey(app.Key))
                {
                    CreateAppInfoModel(app.Key);
                }
                buttonsInfo.Add(appInfoModelDictionary[app.Key]);
            }
            // The Apps entry is appended after the scored apps, and UpdateTheme depends on this
            // when it takes the last element.
            buttonsInfo.Add(appInfoModelDictionary[AppsId]);          
            ButtonsInfo = buttonsInfo;
        }

        private void UpdateButtonsInfo()
        {
            // The old scores and the current button list are both emptied before AddButtonsInfo
            // builds and assigns a fresh list from the new rows.
            appScoreData.Clear();
            appScoreData = AppScoreDataBase.ReadData(appsCount - 1);
            ((List<object>)ButtonsInfo).Clear();
            AddButtonsInfo();
        }

        public void UpdateViewModel(int count)
        {
            maxAppsCount = DeviceInfo.IsPortrait ? maxAppsPortrait : maxAppsLandscape;
            appsCount = count < maxAppsCount ? count : maxAppsCount;
            // Recomputes the cap in case the orientation changed, then reloads from the database.
            UpdateButtonsInfo();
        }

        public void UpdateTheme()
        {
            BackgroundColor = ThemeManager.PlatformThemeId == "org.tizen.default-dark-theme" ? Resources.DarkApplicationsBackground : Resources.LightApplicationsBackground;

            var buttonsList = (List<object>)buttonsInfo;
            // The last element is the Apps entry, the only button here whose icon comes from the
            // theme path.
            int last = buttonsList.Count - 1;
            ((AppInfoModel)buttonsList[last]).IconUrl = Resources.GetCurrentThemePath() + "apps.png";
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

        public ICommand AppRemoveCommand
        {
            get { return appRemoveCommand; }
            set
            {
                SetProperty(ref appRemoveCommand, value, nameof(AppRemoveCommand));
            }
        }

        private void OnAppRemove(object removedItem)
        {
            var model = (AppInfoModel)removedItem;
            // DecreaseScore raises OnDatabaseUpdate, which rebuilds the list through
            // UpdateButtonsInfo so the demoted app can drop out.
            AppScoreDataBase.DecreaseScore(model.ApplicationId);
        }
    }
}
