using System;
using Tizen.Applications;

namespace Apps.Core
{
    /// <summary>
    /// User define class is used to launch the native applications.
    /// </summary>
    public static class AppLauncher
    {
        /// <summary>
        /// Launch the native application using application ID.
        /// </summary>
        /// <param name="id"></param>
        public static void LaunchApplication(string id)
        {
            // The homescreen is started with the Main operation. Every other application ID gets
            // the Default operation.
            var appControl = new AppControl()
            {
                ApplicationId = id,
                Operation = id == "org.tizen.homescreen-efl" ?
                              AppControlOperations.Main : AppControlOperations.Default
            };
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
