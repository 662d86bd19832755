/*
 * Checks that launching the home screen through AppLauncher prints a launch request with the main
 * operation. The test points TIZEN_DEVICE at a fresh device folder and captures Console.Out while
 * the call runs.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class AppLauncherTests
    {
        [Fact]
        public void TheHomescreenIsLaunchedWithTheMainOperation()
        {
            Environment.SetEnvironmentVariable("TIZEN_DEVICE", Host.MakeDevice());
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Apps.Core.AppLauncher.LaunchApplication("org.tizen.homescreen-efl");
            }
            finally
            {
                // Restoring the console in finally keeps later tests from writing into this
                // StringWriter, even if the launch throws.
                Console.SetOut(console);
            }

            Assert.Contains("launch request org.tizen.homescreen-efl http://tizen.org/appcontrol/operation/main", output.ToString());
        }
    }
}
