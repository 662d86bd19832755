/*
 * Runs the built tray program on a new device folder for each test through Host, feeding it a
 * script of commands. Each test checks the text the program prints: launch requests and dumps of
 * its windows and views. It also reads the stored scores through Host.Scores. Splitting the output
 * on "window " puts any text before the first dump at index 0, so dumps[1] is the first window
 * printed. T11 runs the program twice on one folder to check what survives a restart.
 */
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of TrayApplication, each run as a person would: the built program on a device
    /// folder.
    /// </summary>
    public class TrayJobTests
    {
        /// <summary>
        /// Six apps all scored 50, the expected store on a new device and after any step that must
        /// leave scores alone.
        /// </summary>
        private const string Seeded = "amber=50 blue=50 cyan=50 denim=50 ebony=50 fern=50";

        [Fact]
        public void T1_StartsTheTrayAtTheBottomAndSeedsTheScores()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Tray, device, "dump");

            // The window's top at 767 plus its height of 313 reaches 1080, the bottom of a 1920 x
            // 1080 landscape screen.
            Assert.Contains("window 1920 x 313 at 0, 767 Landscape transparent\n  #2 MainView Name=MainView Size=1920x313", output);
            Assert.Equal(Seeded, Host.Scores(device));
        }

        [Fact]
        public void T2_RowShowsTheTopScoredAppsThatFitThenApps()
        {
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "dump");

            // All scores tie at 50, and only five apps fit the landscape row, so Fern is left out
            // and Apps always ends the row.
            Assert.Equal(new[] { "Amber", "Blue", "Cyan", "Denim", "Ebony", "Apps" }, Row(output));
            Assert.Matches(@"AppItemView\s+#\d+ ImageView ResourceUrl=\S+/res/themes/light/apps.png Size=96x96\s+#\d+ TextLabel Text=""Apps""", output);
        }

        [Fact]
        public void T3_LaunchingAnAppRaisesItsScoreReordersTheRowAndHidesTheTray()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Tray, device, "touch Cyan", "dump");

            Assert.Contains("launch request org.test.cyan http://tizen.org/appcontrol/operation/default", output);
            // Launching Cyan sets it to 100 and lowers each other app from 50 to 45, which moves
            // Cyan to the front of the row.
            Assert.Equal("amber=45 blue=45 cyan=100 denim=45 ebony=45 fern=45", Host.Scores(device));
            Assert.Equal(new[] { "Cyan", "Amber", "Blue", "Denim", "Ebony", "Apps" }, Row(output));
            // The hidden view is moved down by its own height of 313.
            Assert.Contains("MainView Name=MainView Size=1920x313 PositionY=313 hidden=true", output);
        }

        [Fact]
        public void T4_QuickAccessButtonsLaunchTheirApps()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Tray, device, "touch home.png", "touch settings.png", "touch volume.png");

            // The Regex.Replace strips every line that does not begin with "launch", leaving the
            // three requests in touch order. Home uses the main operation; the other two use the
            // default operation.
            Assert.Contains(
                "launch request org.tizen.homescreen-efl http://tizen.org/appcontrol/operation/main\n" +
                "launch request org.tizen.setting http://tizen.org/appcontrol/operation/default\n" +
                "launch request org.tizen.volume http://tizen.org/appcontrol/operation/default\n",
                Regex.Replace(output, "^(?!launch).*\n", string.Empty, RegexOptions.Multiline));
            // Quick access launches leave the app scores unchanged.
            Assert.Equal(Seeded, Host.Scores(device));
        }

        [Fact]
        public void T5_ALongPressTogglesRemoveMode()
        {
            // The launches in remove mode must do nothing, and the second long press leaves the
            // mode before the last dump.
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "longpress Cyan", "touch Apps", "touch home.png", "dump", "longpress Cyan", "dump");
            var dumps = output.Split("window ");

            // In remove mode each of the five app items gets a 32x32 cross button.
            Assert.Equal(5, Regex.Matches(dumps[1], @"AppItemView\s+#\d+ ImageView \S+ Size=96x96\s+#\d+ Button Size=32x32\s+#\d+ ImageView ResourceUrl=\S+/cross.png").Count);
            Assert.Matches(@"AppItemView Opacity=0.4\s+#\d+ ImageView \S+/apps.png", dumps[1]);
            Assert.Contains("QuickAccessView Name=QuickAccessView Opacity=0.4", dumps[1]);
            // The three quick access buttons are disabled.
            Assert.Equal(3, Regex.Matches(dumps[1], "Button IsEnabled=false").Count);
            Assert.DoesNotContain("launch request", output);
            Assert.DoesNotMatch("cross.png|Opacity|IsEnabled", dumps[2]);
        }

        [Theory]
        [InlineData("Delete", "amber=45 blue=50 cyan=50 denim=50 ebony=50 fern=50", "Blue Cyan Denim Ebony Fern Apps")]
        [InlineData("Cancel", Seeded, "Amber Blue Cyan Denim Ebony Apps")]
        public void T6_ACrossAsksBeforeRemovingAnAppFromTheTray(string button, string scores, string row)
        {
            var device = Host.MakeDevice();
            // The first dump prints both the tray and the dialog window. The second dump comes
            // after the dialog is answered.
            var output = Host.Run(Host.Tray, device, "longpress Cyan", "touch cross.png", "dump", "touch " + button, "dump");
            var dumps = output.Split("window ");

            // The 835 x 288 dialog sits at 542, 396; 542 + 835 + 542 = 1920 and 396 + 288 + 396 =
            // 1080, so it is centred.
            Assert.StartsWith("835 x 288 at 542, 396 Landscape transparent\n  #", dumps[2]);
            Assert.Matches(
                @"AlertDialog StyleName=AlertDialogBackground Size=691x256 BackgroundColor=#FAFAFAFF\s+#\d+ TextLabel Text=""Delete App from the Tray""\s+#\d+ TextLabel Text=""Do you want to delete this app from the Tray\? App won't be uninstalled from your device""\s+#\d+ Button StyleName=CancelButton Text=""Cancel""\s+#\d+ Button Text=""Delete""",
                dumps[2]);
            // Four pieces mean the last dump printed only the tray window, so the dialog closed
            // after either button.
            Assert.Equal(4, dumps.Length);
            // With Delete, the expected data show Amber, the first app in the row, lowered to 45
            // and removed from the row. Fern fills the fifth slot.
            Assert.Equal(scores, Host.Scores(device));
            Assert.Equal(row.Split(' '), Row(output));
            Assert.DoesNotMatch("cross.png|Opacity|IsEnabled", dumps[3]);
        }

        [Fact]
        public void T7_AnInstalledAppLeadsTheRowAndAnUninstalledOneLeavesIt()
        {
            var device = Host.MakeDevice();
            // Installing Coral gives it 50 and lowers every other app to 45. Uninstalling Amber
            // then removes it from both the row and the store.
            var output = Host.Run(Host.Tray, device, "install " + System.IO.Path.Combine(device, "spare", "org.test.coral"), "dump", "uninstall org.test.amber", "dump");
            var dumps = output.Split("window ");

            Assert.Equal(new[] { "Coral", "Amber", "Blue", "Cyan", "Denim", "Apps" }, Row(dumps[1]));
            Assert.Equal(new[] { "Coral", "Blue", "Cyan", "Denim", "Ebony", "Apps" }, Row(dumps[2]));
            Assert.Equal("blue=45 cyan=45 denim=45 ebony=45 fern=45 coral=50", Host.Scores(device));
        }

        [Fact]
        public void T8_ThePlatformThemeSwitchesStylesColoursAndIcons()
        {
            // The dumps are the dark tray (1), the dark tray and dialog (2, 3), and the light tray
            // after Cancel (4).
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "theme dark", "dump", "longpress Cyan", "touch cross.png", "dump", "touch Cancel", "theme light", "dump");
            var dumps = output.Split("window ");

            Assert.Contains("ApplicationsView Name=ApplicationsView BackgroundColor=#17171CFF", dumps[1]);
            Assert.Contains("QuickAccessView Name=QuickAccessView BackgroundColor=#292930FF", dumps[1]);
            // The quick access and Apps icons are loaded from the folder of the current theme.
            Assert.Equal(new[] { "apps", "home", "settings", "volume" }, Icons(dumps[1], "dark"));
            Assert.Contains("AlertDialog StyleName=AlertDialogBackground Size=691x256 BackgroundColor=#16171BFF", dumps[3]);
            Assert.Contains("ApplicationsView Name=ApplicationsView BackgroundColor=#FAFAFAFF", dumps[4]);
            Assert.Contains("QuickAccessView Name=QuickAccessView BackgroundColor=#E8E8EDFF", dumps[4]);
            Assert.Equal(new[] { "apps", "home", "settings", "volume" }, Icons(dumps[4], "light"));
        }

        [Fact]
        public void T9_RotationResizesTheTrayAndTheRow()
        {
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "rotate portrait", "dump", "rotate landscape", "dump");
            var dumps = output.Split("window ");

            // In portrait the top is 1920 - 313 = 1607, and only three apps fit the 1080-wide row.
            Assert.StartsWith("1080 x 313 at 0, 1607 Portrait transparent\n  #2 MainView Name=MainView Size=1080x313", dumps[1]);
            Assert.Equal(new[] { "Amber", "Blue", "Cyan", "Apps" }, Row(dumps[1]));
            Assert.StartsWith("1920 x 313 at 0, 767 Landscape transparent\n  #2 MainView Name=MainView Size=1920x313", dumps[2]);
            Assert.Equal(new[] { "Amber", "Blue", "Cyan", "Denim", "Ebony", "Apps" }, Row(dumps[2]));
        }

        [Fact]
        public void T9_TheRowIsRebuiltWithoutPausingOnEachApp()
        {
            var watch = Stopwatch.StartNew();
            // Each rotation rebuilds the row, so ten rebuilds must finish within four seconds.
            Host.Run(Host.Tray, Host.MakeDevice(), Enumerable.Repeat("rotate landscape", 10).ToArray());

            Assert.InRange(watch.ElapsedMilliseconds, 0, 4000);
        }

        [Fact]
        public void T10_TheTrayHidesAfterALaunchAndShowsOnResume()
        {
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "touch home.png", "dump", "resume", "dump");
            // Captures the view's position and visibility text from each dump, in order.
            var views = Regex.Matches(output, "MainView Name=MainView Size=1920x313 (.*) BackgroundColor").Select(m => m.Groups[1].Value);

            // After the home launch, the tray is hidden and shifted down. After resume, it is back
            // at 0.
            Assert.Equal(new[] { "PositionY=313 hidden=true", "PositionY=0" }, views);
        }

        [Fact]
        public void T11_ScoresAndOrderOutliveARestart()
        {
            var device = Host.MakeDevice();
            // The first run only launches Denim, so its score and order must come back from
            // storage in the second run.
            Host.Run(Host.Tray, device, "touch Denim");
            var output = Host.Run(Host.Tray, device, "dump");

            // The second run finds the APP_INFO table left by the first run.
            Assert.Contains("table APP_INFO already exists", output);
            Assert.Equal(new[] { "Denim", "Amber", "Blue", "Cyan", "Ebony", "Apps" }, Row(output));
            Assert.Equal("amber=45 blue=45 cyan=45 denim=100 ebony=45 fern=45", Host.Scores(device));
        }

        /// <summary>
        /// The labels of the app row in the last dump.
        /// </summary>
        private static string[] Row(string output) =>
            Regex.Matches(Host.After(output, "window "), @"AppItemView.*\s+#\d+ ImageView.*\s+#\d+ TextLabel Text=""(\w+)""").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// The names of the dump's icons that come from the theme's folder.
        /// </summary>
        private static string[] Icons(string dump, string theme) =>
            Regex.Matches(dump, $@"ResourceUrl=\S+/res/themes/{theme}/(\w+).png").Select(m => m.Groups[1].Value).ToArray();
    }
}
