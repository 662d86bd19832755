using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of 002_TrayApplication, each run as a person would: the built program on a device
    /// folder.
    /// </summary>
    public class TrayJobTests
    {
        private const string Seeded = "amber=50 blue=50 cyan=50 denim=50 ebony=50 fern=50";

        [Fact]
        public void T1_StartsTheTrayAtTheBottomAndSeedsTheScores()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Tray, device, "dump");

            Assert.Contains("window 1920 x 313 at 0, 767 Landscape transparent\n  #2 MainView Name=MainView Size=1920x313", output);
            Assert.Equal(Seeded, Host.Scores(device));
        }

        [Fact]
        public void T2_RowShowsTheTopScoredAppsThatFitThenApps()
        {
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "dump");

            Assert.Equal(new[] { "Amber", "Blue", "Cyan", "Denim", "Ebony", "Apps" }, Row(output));
            Assert.Matches(@"AppItemView\s+#\d+ ImageView ResourceUrl=\S+/res/themes/light/apps.png Size=96x96\s+#\d+ TextLabel Text=""Apps""", output);
        }

        [Fact]
        public void T3_LaunchingAnAppRaisesItsScoreReordersTheRowAndHidesTheTray()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Tray, device, "touch Cyan", "dump");

            Assert.Contains("launch request org.test.cyan http://tizen.org/appcontrol/operation/default", output);
            Assert.Equal("amber=45 blue=45 cyan=100 denim=45 ebony=45 fern=45", Host.Scores(device));
            Assert.Equal(new[] { "Cyan", "Amber", "Blue", "Denim", "Ebony", "Apps" }, Row(output));
            Assert.Contains("MainView Name=MainView Size=1920x313 PositionY=313 hidden=true", output);
        }

        [Fact]
        public void T4_QuickAccessButtonsLaunchTheirApps()
        {
            var device = Host.MakeDevice();
            var output = Host.Run(Host.Tray, device, "touch home.png", "touch settings.png", "touch volume.png");

            Assert.Contains(
                "launch request org.tizen.homescreen-efl http://tizen.org/appcontrol/operation/main\n" +
                "launch request org.tizen.setting http://tizen.org/appcontrol/operation/default\n" +
                "launch request org.tizen.volume http://tizen.org/appcontrol/operation/default\n",
                Regex.Replace(output, "^(?!launch).*\n", string.Empty, RegexOptions.Multiline));
            Assert.Equal(Seeded, Host.Scores(device));
        }

        [Fact]
        public void T10_TheTrayHidesAfterALaunchAndShowsOnResume()
        {
            var output = Host.Run(Host.Tray, Host.MakeDevice(), "touch home.png", "dump", "resume", "dump");
            var views = Regex.Matches(output, "MainView Name=MainView Size=1920x313 (.*) BackgroundColor").Select(m => m.Groups[1].Value);

            Assert.Equal(new[] { "PositionY=313 hidden=true", "PositionY=0" }, views);
        }

        [Fact]
        public void T11_ScoresAndOrderOutliveARestart()
        {
            var device = Host.MakeDevice();
            Host.Run(Host.Tray, device, "touch Denim");
            var output = Host.Run(Host.Tray, device, "dump");

            Assert.Contains("table APP_INFO already exists", output);
            Assert.Equal(new[] { "Denim", "Amber", "Blue", "Cyan", "Ebony", "Apps" }, Row(output));
            Assert.Equal("amber=45 blue=45 cyan=45 denim=100 ebony=45 fern=45", Host.Scores(device));
        }

        /// <summary>
        /// The labels of the app row in the last dump.
        /// </summary>
        internal static string[] Row(string output) =>
            Regex.Matches(Host.After(output, "window "), @"AppItemView.*\s+#\d+ ImageView.*\s+#\d+ TextLabel Text=""(\w+)""").Select(m => m.Groups[1].Value).ToArray();
    }
}
