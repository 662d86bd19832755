// Part of the stand-in for the Tizen platform: the log, system information and the device folder.
using System;
using System.Globalization;
using System.IO;

namespace Tizen
{
    /// <summary>
    /// Prints each entry as "D/TAG: text" (I/, E/) to standard output.
    /// </summary>
    public static class Log
    {
        public static void Debug(string tag, string message) => Console.WriteLine("D/" + tag + ": " + message);

        public static void Info(string tag, string message) => Console.WriteLine("I/" + tag + ": " + message);

        public static void Error(string tag, string message) => Console.WriteLine("E/" + tag + ": " + message);
    }

    /// <summary>
    /// The device folder: TIZEN_DEVICE, read each time, else device/ beside the program.
    /// </summary>
    internal static class Device
    {
        internal static string Folder => Environment.GetEnvironmentVariable("TIZEN_DEVICE") ?? Path.Combine(AppContext.BaseDirectory, "device");
    }
}

namespace Tizen.System
{
    /// <summary>
    /// Reads the key=value lines of the device's system-info file.
    /// </summary>
    public static class Information
    {
        public static bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            var path = Path.Combine(Device.Folder, "system-info");
            if (!File.Exists(path))
            {
                return false;
            }

            foreach (var line in File.ReadAllLines(path))
            {
                var pair = line.Split('=', 2);
                if (pair.Length == 2 && pair[0].Trim() == key)
                {
                    value = (T)Convert.ChangeType(pair[1].Trim(), typeof(T), CultureInfo.InvariantCulture);
                    return true;
                }
            }

            return false;
        }
    }
}
