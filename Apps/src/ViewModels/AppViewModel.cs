/*
 * Exposes an app list and a selection command for UI binding: the constructor installs an
 * AppInfoViewModel as the list, CreateData forwards application info into it, and selecting an
 * item launches that app through AppLauncher using the item's application ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Apps.Common;
using Apps.Core;
using Apps.Models;
using Tizen.Applications;
using Tizen.NUI.Binding;

namespace Apps.ViewModels
{
    /// <summary>
    /// The AppViewModel class extends PropertyNotifier to provide properties for binding to the UI.
    /// </summary>
    internal class AppViewModel : PropertyNotifier
    {
        public AppViewModel()
        { 
            AppListSource = new AppInfoViewModel();
            AppSelectCommand = new Command(OnAppSelect);
        }

        public IEnumerable AppListSource
        {
            get => appListSource;
            set => SetProperty(ref appListSource, value);
        }

        public ICommand AppSelectCommand
        {
            get => appSelectCommand;
            set => SetProperty(ref appSelectCommand, value);
        }
        
        /// <summary>
        /// The cast requires AppListSource to still hold an AppInfoViewModel, so assigning any
        /// other IEnumerable through the public setter makes this call throw.
        /// </summary>
        public void CreateData(IEnumerable<ApplicationInfo> list) => ((AppInfoViewModel)AppListSource)
            .CreateData(list);

        private void OnAppSelect(object selectedItem)
        {
            // The command parameter must be an AppInfoModel.
            var selectedApp = (AppInfoModel)selectedItem;
            AppLauncher.LaunchApplication(selectedApp.ApplicationId);
        }

        private IEnumerable appListSource;
        private ICommand appSelectCommand;
    }
}
