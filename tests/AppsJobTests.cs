using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of 001_Apps, each run as a person would: the built program on a device folder.
    /// </summary>
    public class AppsJobTests
    {
        // One grid cell in the dump: its background, icon and label.
        private static readonly Regex Cell = new Regex(@"Background=(\w+)\((\S+?)(?:, (\S+))?\)\s+#\d+ ImageView ResourceUrl=(\S+)\s+#\d+ TextLabel StyleName=ItemTitle Text=""(\w+)""");

        [Fact]
        public void A1_StartsTheTransparentBorderedPanelCentredAboveTheTray()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "dump");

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

            Assert.Equal(systemInfo.Contains("height"), !output.Contains("Width and height are not available , setting default size as 1920 x 1080"));
            Assert.Contains($"width is: {width}\nI/AppsApplication: height is: {height}\n", output);
            Assert.Contains($"window {width} x {height} at {x}, {y} ", output);
        }

        [Fact]
        public void A2_ShowsTheDisplayableAppsWithIconsInLabelOrder()
        {
            var output = Host.Run(Host.Apps, Host.MakeDevice(), "dump");
            var cells = Cell.Matches(output).Select(m => (Visual: m.Groups[1].Value, Icon: m.Groups[4].Value, Label: m.Groups[5].Value)).ToList();

            Assert.Contains("TextLabel Text=\"All Apps\"", output);
            Assert.Equal(new[] { "Amber", "Blue", "Cyan", "Denim", "Ebony", "Fern" }, cells.Select(c => c.Label));
            Assert.All(cells, c => Assert.EndsWith("/org.test." + c.Label.ToLowerInvariant() + "/icon.tga", c.Icon));
            Assert.Equal(new[] { "Gradient", "Gradient", "Gradient", "Gradient", "Image", "Image" }, cells.Select(c => c.Visual));
            Assert.Equal(2, Regex.Matches(output, @"Background=Image\(\S+/res/images/default_gradient.png\)").Count);
        }

        [Fact]
        public void A9_TerminateCleansUpAndDisposesTheGrid()
        {
            var output = Host.After(Host.Run(Host.Apps, Host.MakeDevice(), "exit"), "On App Terminate");

            Assert.Equal(6, Regex.Matches(output, "Dispose appItemLayout").Count);
            Assert.EndsWith("I/AppsApplication: Main ended\n", output);
        }
    }
}
