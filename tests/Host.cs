using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Makes small device folders and runs the built programs on them, typing host commands.
    /// </summary>
    internal static class Host
    {
        public const string Screen = "tizen.org/feature/screen.width=1920\ntizen.org/feature/screen.height=1080\n";

        /// <summary>
        /// Colours that the palette sorts into each of its swatches.
        /// </summary>
        public static readonly Dictionary<string, byte[]> Colours = new Dictionary<string, byte[]>
        {
            ["LightMuted"] = new byte[] { 220, 210, 200 },
            ["DarkMuted"] = new byte[] { 60, 50, 40 },
            ["LightVibrant"] = new byte[] { 255, 150, 150 },
            ["DarkVibrant"] = new byte[] { 120, 0, 0 },
            ["Muted"] = new byte[] { 140, 120, 100 },
            ["Vibrant"] = new byte[] { 0, 0, 255 },
        };

        // Folder, label, NoDisplay, icon file, icon colours (none: the icon file is missing).
        private static readonly (string Folder, string Label, bool NoDisplay, string Icon, string Colours)[] Packages =
        {
            ("packages/org.test.amber", "Amber", false, "icon.tga", "LightMuted DarkMuted"),
            ("packages/org.test.blue", "Blue", false, "icon.tga", "LightVibrant DarkVibrant"),
            ("packages/org.test.cyan", "Cyan", false, "icon.tga", "Muted Vibrant"),
            ("packages/org.test.denim", "Denim", false, "icon.tga", "Vibrant LightMuted"),
            ("packages/org.test.ebony", "Ebony", false, "icon.tga", "DarkMuted"),
            ("packages/org.test.fern", "Fern", false, "icon.tga", string.Empty),
            ("packages/org.test.hidden", "Hidden", true, "icon.tga", "Muted Vibrant"),
            ("packages/org.test.plain", "Plain", false, null, string.Empty),
            ("packages/org.tizen.Apps", "Apps", true, null, string.Empty),
            ("packages/org.tizen.homescreen-efl", "Home", true, null, string.Empty),
            ("packages/org.tizen.setting", "Settings", true, null, string.Empty),
            ("packages/org.tizen.volume", "Volume", true, null, string.Empty),
            ("spare/org.test.coral", "Coral", false, "icon.tga", "LightMuted DarkMuted"),
        };

        public static string Root { get; } = new DirectoryInfo(AppContext.BaseDirectory).Parent.Parent.Parent.Parent.FullName;

        public static string Apps { get; } = Program("Apps");

        public static string Tray { get; } = Program("TrayApplication");

        /// <summary>
        /// A 1920 x 1080 device: six displayable apps with an icon (Ebony's of one colour, Fern's
        /// file missing), a NoDisplay app, an app without an icon, the system apps, and the spare
        /// package spare/org.test.coral.
        /// </summary>
        public static string MakeDevice(string systemInfo = Screen)
        {
            var device = Directory.CreateTempSubdirectory("device").FullName;
            File.WriteAllText(Path.Combine(device, "system-info"), systemInfo);
            foreach (var package in Packages)
            {
                var folder = Directory.CreateDirectory(Path.Combine(device, package.Folder)).FullName;
                var id = Path.GetFileName(folder);
                var icon = package.Icon == null ? string.Empty : "<icon>" + package.Icon + "</icon>";
                File.WriteAllText(Path.Combine(folder, "tizen-manifest.xml"), $"<manifest package=\"{id}\"><ui-application appid=\"{id}\" nodisplay=\"{(package.NoDisplay ? "true" : "false")}\"><label>{package.Label}</label>{icon}</ui-application></manifest>");
                if (package.Colours.Length > 0)
                {
                    WriteIcon(Path.Combine(folder, package.Icon), package.Colours);
                }
            }

            return device;
        }

        /// <summary>
        /// An uncompressed TGA image one pixel high, a pixel for each colour name.
        /// </summary>
        public static void WriteIcon(string path, string colours)
        {
            var pixels = colours.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(c => Colours[c]).ToList();
            var header = new byte[18];
            header[2] = 2;
            header[12] = (byte)pixels.Count;
            header[14] = 1;
            header[16] = 24;
            File.WriteAllBytes(path, header.Concat(pixels.SelectMany(p => new[] { p[2], p[1], p[0] })).ToArray());
        }

        /// <summary>
        /// Starts the program with TIZEN_DEVICE set, types the lines, and returns what it printed.
        /// </summary>
        public static string Run(string program, string device, params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", program)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["TIZEN_DEVICE"] = device;
            using var process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            foreach (var line in lines)
            {
                process.StandardInput.WriteLine(line);
            }

            process.StandardInput.Close();
            Assert.True(process.WaitForExit(60000), "the program did not end");
            return output.Result + error.Result;
        }

        /// <summary>
        /// The tray's score database in the device folder.
        /// </summary>
        public static SqliteConnection Database(string device)
        {
            var connection = new SqliteConnection("Pooling=False;Data Source=" + Path.Combine(device, "apps_rw", "TrayApplication", "data", "database.db"));
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The scores in the order they were added, as "name=score" (app ids without "org.test.").
        /// </summary>
        public static string Scores(string device)
        {
            using var connection = Database(device);
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT NAME, SCORE FROM APP_INFO ORDER BY rowid;";
            using var reader = command.ExecuteReader();
            var rows = new List<string>();
            while (reader.Read())
            {
                rows.Add(reader.GetString(0).Replace("org.test.", string.Empty) + "=" + Math.Round(reader.GetDouble(1), 2));
            }

            return string.Join(" ", rows);
        }

        /// <summary>
        /// A copy of the program's output folder, to run with other resources.
        /// </summary>
        public static string CopyProgram(string program)
        {
            var source = Path.GetDirectoryName(program);
            var copy = Directory.CreateTempSubdirectory("program").FullName;
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            return Path.Combine(copy, Path.GetFileName(program));
        }

        /// <summary>
        /// The output from the marker's last occurrence on (all of it without one).
        /// </summary>
        public static string After(string output, string marker) => output.Substring(Math.Max(0, output.LastIndexOf(marker, StringComparison.Ordinal)));

        private static string Program(string name) =>
            Path.Combine(Root, name, "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", name + ".dll");
    }
}
