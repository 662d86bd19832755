/*
 * Launches an installed application by id through an AppControl launch request, then raises
 * AppLaunched.
 */
using System;
using Tizen.Applications;
using TrayApplication.Common;

namespace TrayApplication.Core
{
    internal static class AppLauncher
    {
        public static event EventHandler<EventArgs> AppLaunched;

        public static void LaunchApplication(string id)
        {
            // The homescreen id is sent the main operation; every other id gets the default one.
            AppControl appControl = new AppControl
            { 
                ApplicationId = id,
                Operation = (id == "org.tizen.homescreen-efl") ? "http://tizen.org/appcontrol/operation/main" : "http://tizen.org/appcontrol/operation/default"
            };
            AppControl.SendLaunchRequest(appControl);
            AppLaunched(new object(), new EventArgs());
        }
    }
}
