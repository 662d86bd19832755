// Part of the stand-in for the Tizen platform: the application, installed apps and packages, read
// from the device folder, and launch requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Tizen.Applications
{
    public class Application
    {
        protected Application()
        {
            Current = this;
            DirectoryInfo = new DirectoryInfo(GetType().Assembly.GetName().Name);
        }

        public static Application Current { get; private set; }

        public DirectoryInfo DirectoryInfo { get; }

        /// <summary>
        /// Exit does nothing in this stub, so DefaultBorder's close leaves the program running; in
        /// Tizen, Exit ends the application's main loop.
        /// </summary>
        public virtual void Exit()
        {
        }
    }

    /// <summary>
    /// Resource is res/ beside the program; Data is apps_rw/PROGRAM/data/ in the device folder.
    /// </summary>
    public class DirectoryInfo
    {
        private readonly string program;

        internal DirectoryInfo(string program)
        {
            this.program = program;
        }

        public string Resource => AppContext.BaseDirectory + "res/";

        public string Data => Directory.CreateDirectory(Path.Combine(Device.Folder, "apps_rw", program, "data")).FullName + "/";
    }

    /// <summary>
    /// One ui-application of a package's tizen-manifest.xml.
    /// </summary>
    public class ApplicationInfo : IDisposable
    {
        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
            var installed = ApplicationManager.GetInstalledApplication(applicationId);
            if (installed != null)
            {
                (PackageId, Label, IconPath, IsNoDisplay) = (installed.PackageId, installed.Label, installed.IconPath, installed.IsNoDisplay);
            }
        }

        internal ApplicationInfo(XElement application, string packageId, string folder)
        {
            ApplicationId = (string)application.Attribute("appid");
            PackageId = packageId;
            Label = (string)application.Element("label");
            var icon = (string)application.Element("icon");
            IconPath = string.IsNullOrEmpty(icon) ? string.Empty : Path.Combine(folder, icon);
            IsNoDisplay = (bool?)application.Attribute("nodisplay") ?? false;
        }

        public string ApplicationId { get; }

        public string PackageId { get; }

        public string Label { get; }

        public string IconPath { get; } = string.Empty;

        public bool IsNoDisplay { get; }

        /// <summary>
        /// Nothing is released here; Tizen's ApplicationInfo frees its native handle.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ApplicationInfoFilter
    {
        public IDictionary<string, string> Filter { get; } = new Dictionary<string, string>();
    }

    public class ApplicationRunningContext
    {
        internal ApplicationRunningContext(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }
    }

    public class ApplicationLaunchedEventArgs : EventArgs
    {
        internal ApplicationLaunchedEventArgs(string applicationId)
        {
            ApplicationRunningContext = new ApplicationRunningContext(applicationId);
        }

        public ApplicationRunningContext ApplicationRunningContext { get; }
    }

    public static class ApplicationManager
    {
        private const string NoDisplayKey = "PACKAGE_INFO_PROP_APP_NODISPLAY";

        public static event EventHandler<ApplicationLaunchedEventArgs> ApplicationLaunched;

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync(ApplicationInfoFilter filter)
        {
            filter.Filter.TryGetValue(NoDisplayKey, out var noDisplay);
            // Only the nodisplay key of the filter is read, and every other key is ignored; Tizen
            // applies every property in the filter.
            var applications = Installed().Where(a => noDisplay == null || a.IsNoDisplay == bool.Parse(noDisplay)).ToList();
            return Task.FromResult<IEnumerable<ApplicationInfo>>(applications);
        }

        public static ApplicationInfo GetInstalledApplication(string applicationId) => Installed().FirstOrDefault(a => a.ApplicationId == applicationId);

        internal static void RaiseLaunched(string applicationId) => ApplicationLaunched?.Invoke(null, new ApplicationLaunchedEventArgs(applicationId));

        private static IEnumerable<ApplicationInfo> Installed() => Package.Installed().SelectMany(p => p.GetApplications());
    }

    public static class AppControlOperations
    {
        public const string Main = "http://tizen.org/appcontrol/operation/main";
        public const string Default = "http://tizen.org/appcontrol/operation/default";
    }

    public class AppControl
    {
        public string ApplicationId { get; set; }

        public string Operation { get; set; }

        /// <summary>
        /// Prints the request and reports the launch; an id that is not installed throws.
        /// </summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            if (ApplicationManager.GetInstalledApplication(launchRequest.ApplicationId) == null)
            {
                throw new InvalidOperationException("Application not found: " + launchRequest.ApplicationId);
            }

            // Nothing is started: the request is printed and ApplicationLaunched is raised at
            // once, inside this call. Tizen actually starts the application.
            Console.WriteLine("launch request " + launchRequest.ApplicationId + " " + launchRequest.Operation);
            ApplicationManager.RaiseLaunched(launchRequest.ApplicationId);
        }
    }

    /// <summary>
    /// A folder packages/PKGID holding tizen-manifest.xml and the icons it names.
    /// </summary>
    public class Package
    {
        internal const string Manifest = "tizen-manifest.xml";
        private readonly string folder;

        internal Package(string folder)
        {
            this.folder = folder;
        }

        internal static string Root => Path.Combine(Device.Folder, "packages");

        public IEnumerable<ApplicationInfo> GetApplications()
        {
            var manifest = XElement.Load(Path.Combine(folder, Manifest));
            var packageId = (string)manifest.Attribute("package");
            return manifest.Elements("ui-application").Select(a => new ApplicationInfo(a, packageId, folder)).ToList();
        }

        internal static IEnumerable<Package> Installed() =>
            Directory.Exists(Root) ? Directory.GetDirectories(Root).Order(StringComparer.Ordinal).Select(f => new Package(f)) : Enumerable.Empty<Package>();
    }

    /// <summary>
    /// Tizen's enum also has Processing and Failed. Here, Install and Uninstall report only Started
    /// at 0 and Completed at 100, with no step between and no failure event.
    /// </summary>
    public enum PackageEventState
    {
        Started,
        Completed,
    }

    public class PackageManagerEventArgs : EventArgs
    {
        internal PackageManagerEventArgs(string packageId, PackageEventState state, int progress)
        {
            (PackageId, State, Progress) = (packageId, state, progress);
        }

        public string PackageId { get; }

        public PackageEventState State { get; }

        public int Progress { get; }
    }

    public static class PackageManager
    {
        public static event EventHandler<PackageManagerEventArgs> InstallProgressChanged;

        public static event EventHandler<PackageManagerEventArgs> UninstallProgressChanged;

        public static Package GetPackage(string packageId)
        {
            var folder = Path.Combine(Package.Root, packageId);
            return Directory.Exists(folder) ? new Package(folder) : throw new ArgumentException("Package not found: " + packageId);
        }

        /// <summary>
        /// Copies the package folder into packages/PKGID: Started at 0, then Completed at 100.
        /// </summary>
        internal static void Install(string folder)
        {
            var packageId = (string)XElement.Load(Path.Combine(folder, Package.Manifest)).Attribute("package");
            InstallProgressChanged?.Invoke(null, new PackageManagerEventArgs(packageId, PackageEventState.Started, 0));
            var target = Directory.CreateDirectory(Path.Combine(Package.Root, packageId)).FullName;
            foreach (var file in Directory.GetFiles(folder))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }

            InstallProgressChanged?.Invoke(null, new PackageManagerEventArgs(packageId, PackageEventState.Completed, 100));
        }

        /// <summary>
        /// Started at 0 while the package is still installed, then removed, then Completed at 100.
        /// </summary>
        internal static void Uninstall(string packageId)
        {
            UninstallProgressChanged?.Invoke(null, new PackageManagerEventArgs(packageId, PackageEventState.Started, 0));
            Directory.Delete(Path.Combine(Package.Root, packageId), true);
            UninstallProgressChanged?.Invoke(null, new PackageManagerEventArgs(packageId, PackageEventState.Completed, 100));
        }
    }
}
