/*
 * Runs the built Apps program end to end through Host.Run on fresh device folders, typing host
 * commands such as dump, touch, key, rotate, install and theme, then checks the printed log and
 * view dumps. Each dump starts with a "window ..." line, so several tests split the output on that
 * text: piece 0 holds what came before the first dump, and piece n holds the nth dump.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of Apps, each run as a person would: the built program on a device folder.
    /// </summary>
    public class AppsJobTests
    {
        // One grid cell in the dump: its background, icon and label.
        private static readonly Regex Cell = new Regex(@"Background=(\w+)\((\S+?)(?:, (\S+))?\)\s+#\d+ ImageView ResourceUrl=(\S+)\s+#\d+ TextLabel StyleName=ItemTitle Text=""(\w+)""");

        [Fact]
        public void A1_StartsTheTransparentBorderedPanelCentredAboveTheTray()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "dump");

            // On the default 1920 x 1080 device, the panel is half the display width, 960, and
            // centred horizontally: x = (1920 − 960) / 2 = 480.
            Assert.Contains("I/AppsApplication: width is: 960\nI/AppsApplication: height is: 492\nI/AppsApplication: position X is: 480\nI/AppsApplication: position Y is: 228", output);
            Assert.Contains("window 960 x 492 at 480, 228 Landscape transparent", output);
            Assert.Matches(@"ImageView ResourceUrl=\S+/maximalize.png AccessibilityName=Maximize", output);
        }

        [Theory]
        [InlineData("tizen.org/feature/screen.width=1280", "960", "492", "480", "228")]
        [InlineData("tizen.org/feature/screen.width=800\ntizen.org/feature/screen.height=600", "400", "252", "200", "0")]
        public void A1_WindowFollowsTheScreenRules(string systemInfo, string width, string height, string x, string y)
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(systemInfo), "dump");

            // The default-size message must appear exactly when the system info has no height. The
            // first row gives only a width, so the 1920 x 1080 default applies and the geometry
            // matches the default device.
            Assert.Equal(systemInfo.Contains("height"), !output.Contains("Width and height are not available , setting default size as 1920 x 1080"));
            Assert.Contains($"width is: {width}\nI/AppsApplication: height is: {height}\n", output);
            Assert.Contains($"window {width} x {height} at {x}, {y} ", output);
        }

        [Fact]
        public void A2_ShowsTheDisplayableAppsWithIconsInLabelOrder()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "dump");
            // Group 1 is the background visual kind, group 4 the icon URL and group 5 the label.
            var cells = Cell.Matches(output).Select(m => (Visual: m.Groups[1].Value, Icon: m.Groups[4].Value, Label: m.Groups[5].Value)).ToList();

            Assert.Contains("TextLabel Text=\"All Apps\"", output);
            // Hidden and the system packages are NoDisplay, and Plain has no icon, so only the six
            // labelled apps are expected, sorted by label.
            Assert.Equal(new[] { "Amber", "Blue", "Cyan", "Denim", "Ebony", "Fern" }, cells.Select(c => c.Label));
            Assert.All(cells, c => Assert.EndsWith("/org.test." + c.Label.ToLowerInvariant() + "/icon.tga", c.Icon));
            // Ebony's one-colour icon and Fern's missing icon file fall back to the default
            // gradient image; the next assertion counts those two.
            Assert.Equal(new[] { "Gradient", "Gradient", "Gradient", "Gradient", "Image", "Image" }, cells.Select(c => c.Visual));
            Assert.Equal(2, Regex.Matches(output, @"Background=Image\(\S+/res/images/default_gradient.png\)").Count);
        }

        [Fact]
        public void A2_TheGridIsRebuiltWithoutPausingOnEachApp()
        {
            var device = Host.MakeDevice();
            var watch = Stopwatch.StartNew();
            // Ten installs of the same package run in one process, and the 4 s bound also covers
            // process start-up.
            Host.Run(Host.Apps, device, Enumerable.Repeat("install " + Path.Combine(device, "spare", "org.test.coral"), 10).ToArray());

            Assert.InRange(watch.ElapsedMilliseconds, 0, 4000);
        }

        [Fact]
        public void A3_SelectingACellLaunchesItsAppAndExits()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "touch Cyan", "dump");

            // The launch uses the default operation and is followed at once by termination, so the
            // later dump prints no window line.
            Assert.Contains("launch request org.test.cyan http://tizen.org/appcontrol/operation/default\nI/AppsApplication: On App Terminate", output);
            Assert.DoesNotContain("window ", output);
        }

        [Theory]
        [InlineData("Escape", true)]
        [InlineData("XF86Back", true)]
        [InlineData("a", false)]
        public void A4_BackOrEscapeDismissesThePanel(string key, bool exits)
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "key " + key, "dump");

            // The panel counts as dismissed when the dump after the key prints no window line.
            Assert.Equal(exits, !output.Contains("window "));
        }

        [Fact]
        public void A5_RotationSwapsTheDisplayOnlyBetweenFamilies()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "rotate portrait", "dump", "rotate portrait-inverse", "dump", "rotate landscape", "dump");

            // Portrait swaps the display to 1080 x 1920, so x = (1080 − 960) / 2 = 60.
            // Portrait-inverse is in the same family and keeps that display. Landscape swaps it
            // back, giving 480, 228.
            Assert.Equal(
                new[] { "960 x 492 at 60, 714 Portrait", "960 x 492 at 60, 714 PortraitInverse", "960 x 492 at 480, 228 Landscape" },
                Regex.Matches(output, @"window (.*) transparent").Select(m => m.Groups[1].Value));
            Assert.Contains("position X is: 60\nI/AppsApplication: position Y is: 714", output);
            // The AppView keeps 960x492 in all three dumps.
            Assert.Equal(3, Regex.Matches(output, "AppView Name=AppView StyleName=TrayBackGround Size=960x492 ").Count);
        }

        [Fact]
        public void A6_InstallAddsAndUninstallDropsCells()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Apps, device, "install " + Path.Combine(device, "spare", "org.test.coral"), "dump", "uninstall org.test.amber", "dump");
            var dumps = output.Split("window ");

            // Coral, installed from the spare folder, takes its place in label order between Blue
            // and Cyan.
            Assert.Equal(new[] { "Amber", "Blue", "Coral", "Cyan", "Denim", "Ebony", "Fern" }, Labels(dumps[1]));
            Assert.Equal(new[] { "Blue", "Coral", "Cyan", "Denim", "Ebony", "Fern" }, Labels(dumps[2]));
        }

        [Fact]
        public void A7_PlatformThemeStylesTheGridAndShadows()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "theme dark", "dump", "theme light", "dump");
            var dumps = output.Split("window ");

            // Each theme must restyle the panel background and, for all six cells, the shadow and
            // the label colour.
            Assert.Contains("AppView Name=AppView StyleName=TrayBackGround Size=960x492 BackgroundColor=#16171BFF", dumps[1]);
            Assert.Equal(6, Regex.Matches(dumps[1], "StyleName=TrayBackGround BackgroundColor=#16171BFF BoxShadow=#FFFFFF33").Count);
            Assert.Equal(6, Regex.Matches(dumps[1], "StyleName=ItemTitle Text=\"\\w+\" TextColor=#FDFDFDFF").Count);
            Assert.Contains("AppView Name=AppView StyleName=TrayBackGround Size=960x492 BackgroundColor=#FAFAFAFF", dumps[2]);
            Assert.Equal(6, Regex.Matches(dumps[2], "StyleName=TrayBackGround BackgroundColor=#FAFAFAFF BoxShadow=#00000033").Count);
            Assert.Equal(6, Regex.Matches(dumps[2], "StyleName=ItemTitle Text=\"\\w+\" TextColor=#090E21FF").Count);
        }

        [Theory]
        [InlineData(null, "E/AppsApplication: IOException: ")]
        [InlineData("<Theme>\n<ViewStyle", "E/AppsApplication: XamlParseException, LineNo.2 Pos: ")]
        public void A7_AThemeFileThatCannotBeReadIsLoggedAndTheThemeStays(string content, string logged)
        {
            // The theme file is changed in a copy of the output folder, so other tests keep the
            // real dark theme.
            var program = Host.CopyProgram(Host.Apps);
            var theme = Path.Combine(Path.GetDirectoryName(program), "res", "themes", "dark.xaml");
            File.Delete(theme);
            // With no content the file stays deleted, which gives an IOException; the truncated
            // XAML fails to parse at its second line.
            if (content != null)
            {
                File.WriteAllText(theme, content);
            }

            var output = Host.Run(program, Host.MakeDevice(), "theme dark", "dump");

            Assert.Contains(logged, output);
            // After either failure, the light colours are still in place.
            Assert.Contains("AppView Name=AppView StyleName=TrayBackGround Size=960x492 BackgroundColor=#FAFAFAFF", output);
            Assert.Equal(6, Regex.Matches(output, "TextColor=#090E21FF").Count);
        }

        [Fact]
        public void A8_BorderIconsMaximiseRestoreAndClose()
        {
            // Maximize fills the 1920 x 1080 display at 0, 0; smallwindow restores 960 x 492 at
            // 480, 228; activating Maximize by its accessibility name maximises again; and close
            // ends the app.
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "dump", "touch maximalize.png", "dump", "touch smallwindow.png", "dump", "activate Maximize", "dump", "touch close.png", "dump");
            var dumps = output.Split("window ");

            Assert.Matches(@"maximalize.png AccessibilityName=Maximize\s+.*close.png AccessibilityName=Close\s+.*rightCorner.png AccessibilityName=Resize", dumps[1]);
            Assert.Contains("leftCorner.png AccessibilityName=Resize", dumps[1]);
            Assert.StartsWith("1920 x 1080 at 0, 0", dumps[2]);
            Assert.Contains("smallwindow.png AccessibilityName=Maximize", dumps[2]);
            Assert.Contains("AppView Name=AppView StyleName=TrayBackGround Size=1920x1080", dumps[2]);
            Assert.StartsWith("960 x 492 at 480, 228", dumps[3]);
            Assert.Contains("maximalize.png AccessibilityName=Maximize", dumps[3]);
            Assert.StartsWith("1920 x 1080 at 0, 0", dumps[4]);
            // Close ends the app, so the last dump prints nothing: the preamble plus four dumps
            // make five pieces, and termination is logged inside the fourth.
            Assert.Equal(5, dumps.Length);
            Assert.Contains("On App Terminate", dumps[4]);
        }

        [Fact]
        public void A9_TerminateCleansUpAndDisposesTheGrid()
        {
            // After keeps only the text from the last On App Terminate onward, so the counts cover
            // the shutdown alone.
            var output = Host.After(Host.Run(Host.Apps, Host.MakeDevice(), "exit"), "On App Terminate");

            // One appItemLayout disposal is expected for each of the six cells.
            Assert.Equal(6, Regex.Matches(output, "Dispose appItemLayout").Count);
            Assert.EndsWith("I/AppsApplication: Main ended\n", output);
        }

        /// <summary>
        /// Labels of the cells in one dump piece, in grid order.
        /// </summary>
        private static string[] Labels(string dump) => Cell.Matches(dump).Select(m => m.Groups[5].Value).ToArray();
    }
}
