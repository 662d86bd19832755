using System.IO;
using Apps.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The gradient behind a cell: the first pair of palette swatches that are both present, else
    /// the two largest swatches, else the default gradient image.
    /// </summary>
    public class AppInfoModelTests
    {
        public AppInfoModelTests()
        {
            // The program is the current application, whose resource folder holds the image.
            new Apps.Program();
        }

        [Theory]
        [InlineData("LightMuted DarkMuted LightVibrant DarkVibrant Muted Vibrant", "Gradient(#DCD2C8FF, #3C3228FF)")]
        [InlineData("LightVibrant DarkVibrant Muted Vibrant LightMuted", "Gradient(#FF9696FF, #780000FF)")]
        [InlineData("Muted Vibrant LightMuted LightVibrant", "Gradient(#8C7864FF, #0000FFFF)")]
        [InlineData("Vibrant LightMuted LightMuted", "Gradient(#DCD2C8FF, #0000FFFF)")]
        [InlineData("DarkMuted DarkMuted", "Image")]
        [InlineData(null, "Image")]
        public void GradientTakesTheFirstPairPresentElseTheLargestSwatches(string colours, string background)
        {
            var icon = Path.Combine(Directory.CreateTempSubdirectory().FullName, "icon.tga");
            if (colours != null)
            {
                Host.WriteIcon(icon, colours);
            }

            var model = new AppInfoModel("App", "org.test.app", icon);

            var expected = background == "Image" ? "Image(" + new Apps.Program().DirectoryInfo.Resource + "images/default_gradient.png)" : background;
            Assert.Equal(expected, model.IconBackground.Describe());
        }
    }
}
