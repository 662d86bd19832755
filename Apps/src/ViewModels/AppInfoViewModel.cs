using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Apps.Models;
using Tizen;
using Tizen.Applications;

namespace Apps.ViewModels
{
    /// <summary>
    /// AppInfoViewViewModel inherits from ObservableCollection class <cref name=" System.Collections.ObjectModel.ObservableCollection"/> and it is used to hold the information of all available native applications which is required for launch applications.
    /// </summary>
    /// <typeparam name="AppInfoModel">Model class which is used to hold the information of every native application.
    ///  <see cref="  AppInfoModel"/> </typeparam>
    internal class AppInfoViewModel : ObservableCollection<AppInfoModel>
    {
        public AppInfoViewModel()
        {
        }

        /// <summary>
        /// This API is used to create the AppInforModel object of every installed in the device.
        /// <see cref="AppInfoModel"/>
        /// </summary>
        /// <param name="list"></param>
        public void CreateData(IEnumerable<ApplicationInfo> list)
        {
            /// <summary>
            /// Clears the elements in the collection.
            /// </summary>
            Clear();
            // A null list leaves the collection empty, because Clear has already run.
            if (list is null)
            {
                return;
            }
           
            foreach (var item in list)
            {
                // Null entries and applications without an icon path are skipped, so every model
                // has an icon to extract colours from.
                if (item == null || string.IsNullOrEmpty(item.IconPath))
                    continue;

                var nativeAppModel = new AppInfoModel(item.Label, item.ApplicationId, item.IconPath);
                // Each Add raises CollectionChanged, so a bound view fills in one item at a time.
                Add(nativeAppModel);
                Log.Info("AppsApplication", "App name is " + item.Label);
                Log.Info("AppsApplication", "Application ID is " + item.ApplicationId);
            }
           
        }
    }
}
