/*
 * Exercises the tray's score database through the application's own calls and checks the rows that
 * Host.Scores reads back from the SQLite file. The static constructor points TIZEN_DEVICE at one
 * device folder shared by every test, builds the tray program and creates the database once. Each
 * test then rewrites APP_INFO with SetScores before acting, so no test depends on another's rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using TrayApplication.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The score rules, on a database in a device folder of their own.
    /// </summary>
    public class AppScoreDataBaseTests
    {
        private static readonly string Device = Host.MakeDevice();

        static AppScoreDataBaseTests()
        {
            Environment.SetEnvironmentVariable("TIZEN_DEVICE", Device);
            new TrayApplication.Program();
            AppScoreDataBase.OnDatabaseUpdate += (sender, e) => { };
            AppScoreDataBase.InitializeDataBase();
        }

        /// <summary>
        /// Reset for every test because other test classes point TIZEN_DEVICE at their own folders;
        /// the assembly attribute in Host.cs makes the run sequential, so this value holds for the
        /// whole test.
        /// </summary>
        public AppScoreDataBaseTests()
        {
            Environment.SetEnvironmentVariable("TIZEN_DEVICE", Device);
        }

        [Fact]
        public void ALaunchAddsFiftyAndDecaysTheOthers()
        {
            SetScores("amber=10 blue=200 cyan=30");

            AppControl.SendLaunchRequest(new AppControl { ApplicationId = "org.test.amber" });

            // A launch adds 50 to the launched app and multiplies every other score by 0.9: 10 +
            // 50 = 60, 200 × 0.9 = 180, 30 × 0.9 = 27.
            Assert.Equal("amber=60 blue=180 cyan=27", Host.Scores(Device));
        }

        [Fact]
        public void AnInstalledAppStartsAtTheHighestScoreAndTheOthersDecay()
        {
            SetScores("amber=10 blue=200");

            PackageManager.Install(Path.Combine(Device, "spare", "org.test.coral"));

            // The new app starts at the highest existing score, 200, and the existing rows decay:
            // 10 → 9 and 200 → 180.
            Assert.Equal("amber=9 blue=180 coral=200", Host.Scores(Device));
        }

        [Fact]
        public void DecreaseScoreSetsNineTenthsOfTheLowest()
        {
            SetScores("amber=10 blue=200 cyan=30");

            AppScoreDataBase.DecreaseScore("org.test.blue");

            // Only the target row changes, to 0.9 × the lowest score: 0.9 × 10 = 9.
            Assert.Equal("amber=10 blue=9 cyan=30", Host.Scores(Device));
        }

        [Fact]
        public void ReadDataReadsTheTopRowsAndSkipsARepeatedName()
        {
            SetScores("amber=10 blue=200 cyan=30 blue=100");

            var apps = AppScoreDataBase.ReadData(3);

            // ReadData(3) is expected to take the three highest rows (200, 100, 30) and drop the
            // second blue, which leaves two entries; amber, at 10, falls outside the limit.
            Assert.Equal(new Dictionary<string, int> { ["org.test.blue"] = 200, ["org.test.cyan"] = 30 }, apps);
        }

        /// <summary>
        /// Scores are stored as doubles; Host.Scores rounds them to two decimals when it reads them
        /// back.
        /// </summary>
        private static void SetScores(string scores)
        {
            using var connection = Host.Database(Device);
            using var command = connection.CreateCommand();
            command.CommandText = "DELETE FROM APP_INFO;";
            command.ExecuteNonQuery();
            command.CommandText = "INSERT INTO APP_INFO(NAME, SCORE) VALUES(@name, @score);";
            foreach (var score in scores.Split(' '))
            {
                var pair = score.Split('=');
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@name", "org.test." + pair[0]);
                command.Parameters.AddWithValue("@score", double.Parse(pair[1]));
                command.ExecuteNonQuery();
            }
        }
    }
}
