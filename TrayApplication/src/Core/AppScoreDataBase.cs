/*
 * Keeps a usage score for each displayable application in a SQLite table and returns the
 * highest-scoring ones. InitializeDataBase opens one shared connection, creates and seeds the
 * table on first use, and subscribes to package install, uninstall and application launch events.
 * Each of those events, and DecreaseScore, changes scores and raises OnDatabaseUpdate so
 * subscribers can reload through ReadData. A launch adds 50 to that app and multiplies every other
 * score by 0.9, so recent use outweighs older use. Disconnect closes the connection, which nothing
 * here reopens.
 */
using System;
using Tizen.Applications;
using Tizen;
using Microsoft.Data.Sqlite;
using System.Threading.Tasks;
using System.Collections.Generic;
using TrayApplication.Common;
using System.Collections;

namespace TrayApplication.Core
{
    internal static class AppScoreDataBase
    {
        /// <summary>
        /// Raised with a null sender after an install, uninstall, launch or manual decrease has
        /// changed the table.
        /// </summary>
        public static event EventHandler<EventArgs> OnDatabaseUpdate;
        /// <summary>
        /// The single connection used by every query; it is set only in Connect, so
        /// InitializeDataBase must run before any query method.
        /// </summary>
        private static SqliteConnection sqliteConn;

        private const string CREATE_TABLE_QUERY = "CREATE TABLE APP_INFO(NAME VARCHAR(30), SCORE FLOAT(10));";
        private const string INSERT_VALUES_QUERY = "INSERT INTO APP_INFO(NAME, SCORE) VALUES(@name, @score);";

        private const string SELECT_MAX_SCORE_QUERY = "SELECT MAX(SCORE) FROM APP_INFO;";
        private const string SELECT_MIN_SCORE_QUERY = "SELECT MIN(SCORE) FROM APP_INFO;";

        /// <summary>
        /// Together with the next query this is the launch rule: with A and B both at 50, launching
        /// A gives A 100 and B 45.
        /// </summary>
        private const string UPDATE_LAUNCHED_APP_QUERY = "UPDATE APP_INFO SET SCORE = SCORE + 50.00 WHERE NAME = @name;";
        private const string UPDATE_OTHER_APPS_QUERY = "UPDATE APP_INFO SET SCORE = SCORE * 0.90 WHERE NAME != @name;";

        private const string DELETE_APP_QUERY = "DELETE FROM APP_INFO WHERE NAME = @name;";
        
        /// <summary>
        /// ReadData appends the row limit and the closing semicolon to this text.
        /// </summary>
        private const string SELECT_APPS_QUERY = "SELECT * FROM APP_INFO ORDER BY SCORE DESC LIMIT ";

        public static void InitializeDataBase()
        {
            Connect();
            CreateTable();
            // Handlers are attached after the table is set up, so score updates run against a
            // prepared table.
            PackageManager.InstallProgressChanged += OnInstallProgressChanged;
            PackageManager.UninstallProgressChanged += OnUninstallProgressChanged;
            ApplicationManager.ApplicationLaunched += OnApplicationLaunched;
        }

        private static void OnInstallProgressChanged(object sender, PackageManagerEventArgs e)
        {
            // Only the completed state is handled, so a package is scored once its installation
            // has finished rather than at each progress report.
            if (e.State == PackageEventState.Completed)
            {
                try
                {
                    Tizen.Applications.Package package = PackageManager.GetPackage(e.PackageId);
                    foreach (var app in package.GetApplications())
                    {
                        // Apps without an icon or marked no-display are skipped, matching the
                        // seeding rule, so only apps that can appear as buttons get rows.
                        if (app == null || string.IsNullOrEmpty(app.IconPath) || app.IsNoDisplay)
                        {
                            continue;
                        }
                        else
                        {
                            Log.Info("Tray_Application", "Updating " + app.ApplicationId);
                            IncreaseScore(app.ApplicationId, true);
                            // The event fires once per scored application, so a package with
                            // several apps triggers several reloads.
                            OnDatabaseUpdate(null, new EventArgs());
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error("Tray_Application", "Exception " + exception.Message);
                }
            }
        }

        private static void OnUninstallProgressChanged(object sender, PackageManagerEventArgs e)
        {
            // Only the progress-0 report is handled, so rows are deleted when the uninstall starts
            // rather than at every later progress step.
            if (e.Progress == 0)
            {
                try
                {
                    Tizen.Applications.Package package = PackageManager.GetPackage(e.PackageId);
                    foreach (var app in package.GetApplications())
                    {
                        if (app == null || string.IsNullOrEmpty(app.IconPath) || app.IsNoDisplay)
                        {
                            continue;
                        }
                        else
                        {
                            Log.Info("Tray_Application", "Updating " + app.ApplicationId);
                            RemoveAppScore(app.ApplicationId);
                            OnDatabaseUpdate(null, new EventArgs());
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error("Tray_Application", "Exception " + exception.Message);
                }
            }
        }

        private static void OnApplicationLaunched(object sender, ApplicationLaunchedEventArgs e)
        {
            try
            {
                var appInfo = ApplicationManager.GetInstalledApplication(e.ApplicationRunningContext.ApplicationId);
                // The same icon and no-display filter means launches of hidden apps change no
                // score at all, including the decay of the others.
                if (appInfo == null || string.IsNullOrEmpty(appInfo.IconPath) || appInfo.IsNoDisplay)
                {
                    return;
                }
                IncreaseScore(e.ApplicationRunningContext.ApplicationId, false);
                OnDatabaseUpdate(null, new EventArgs());
            }
            catch (Exception exception)
            {
                Log.Error("Tray_Application", "Exception " + exception.Message);
            }
        }

        private static void Connect()
        {
            // The database file sits in the application's data directory, with the file name
            // appended straight to that path.
            string path = "Data Source = " + Tizen.Applications.Application.Current.DirectoryInfo.Data + "database.db";
            Log.Info("Tray_Application", "path = " + path);
            try
            {
                sqliteConn = new SqliteConnection(path);
            }
            catch (Exception e)
            {
                Log.Error("Tray_Application", "Error " + e.Message);
            }
            try
            {
                sqliteConn.Open();
            }
            catch (Exception e)
            {
                Log.Error("Tray_Application", "Error " + e.Message);
            }
            Log.Info("Tray_Application", "Connection Open");
        }

        private static void CreateTable()
        {
            // The CREATE statement has no existence check, so on later runs it throws; the error
            // is logged and InsertData is skipped, and seeding happens only when the table is
            // first created.
            var cmd = sqliteConn.CreateCommand();
            cmd.CommandText = CREATE_TABLE_QUERY;
            try
            {
                cmd.ExecuteNonQuery();
                InsertData();
            }
            catch (Exception e)
            {
                Log.Error("Tray_Application", "Error " + e.Message);
            };

            cmd.Dispose();
            Log.Info("Tray_Application", "Create Table Done");
        }

        private static void InsertData()
        {
            var cmd = sqliteConn.CreateCommand();
            var applicationInfoFilter = new ApplicationInfoFilter();
            applicationInfoFilter.Filter.Add("PACKAGE_INFO_PROP_APP_NODISPLAY", "False");
            // Wait blocks until the installed-app query finishes; the filter already excludes
            // no-display apps, so only the icon check remains below.
            Task<IEnumerable<Tizen.Applications.ApplicationInfo>> applications = ApplicationManager.GetInstalledApplicationsAsync(applicationInfoFilter);
            applications.Wait();
            try
            {
                var appInfoList = applications.Result;
                if (appInfoList != null)
                {
                    foreach (var app in appInfoList)
                    {
                        if (app == null || string.IsNullOrEmpty(app.IconPath))
                        {
                            continue;
                        }
                        else
                        {
                            cmd.CommandText = INSERT_VALUES_QUERY;
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@name", app.ApplicationId);
                            // Every seeded app starts equal at 50, the same amount a single launch
                            // adds.
                            cmd.Parameters.AddWithValue("@score", 50.00);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Tray_Application", "Error " + e.Message);
            }
            cmd.Dispose();
        }

        private static void IncreaseScore(string appId, bool isInstalled)
        {
            var cmd = sqliteConn.CreateCommand();

            // A new install is inserted at the current highest score, and then the shared decay
            // below lowers everyone else. With a maximum of 100, the new app gets 100 and the
            // former leader drops to 90, putting the new app first.
            if (isInstalled)
            {
                cmd.CommandText = SELECT_MAX_SCORE_QUERY;
                var reader = cmd.ExecuteReader();
                reader.Read();
                float maxScore = reader.GetFloat(0);
                cmd.Dispose();

                cmd = sqliteConn.CreateCommand();
                cmd.CommandText = INSERT_VALUES_QUERY;
                cmd.Parameters.AddWithValue("@name", appId);
                cmd.Parameters.AddWithValue("@score", maxScore);
                cmd.ExecuteNonQuery();
            }
            else
            {
                cmd.CommandText = UPDATE_LAUNCHED_APP_QUERY;
                cmd.Parameters.AddWithValue("@name", appId);
                cmd.ExecuteNonQuery();
            }
            // Runs after both branches; the app just inserted or bumped is excluded by name from
            // the decay.
            cmd.CommandText = UPDATE_OTHER_APPS_QUERY;
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@name", appId);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            Log.Info("Tray_Application", "Score Updated of App: " + appId);
        }

        public static void DecreaseScore(string appId)
        {
            var cmd = sqliteConn.CreateCommand();
            cmd.CommandText = SELECT_MIN_SCORE_QUERY;
            var reader = cmd.ExecuteReader();
            reader.Read();
            // Setting the app to 90 percent of the lowest score puts it below every other row when
            // scores are positive; with a minimum of 40 it becomes 36.
            float minScore = (reader.GetFloat(0)) * 0.9f;
            cmd.Dispose();

            cmd = sqliteConn.CreateCommand();
            cmd.CommandText = "UPDATE APP_INFO SET SCORE = @score WHERE NAME = @name;";
            cmd.Parameters.AddWithValue("@score", minScore);
            cmd.Parameters.AddWithValue("@name", appId);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            // Raising the event lets subscribers reload, so the demoted app can fall out of the
            // top rows.
            OnDatabaseUpdate(null, new EventArgs());
            Log.Info("Tray_Application", "App Score Decreased: " + appId);
        }

        private static void RemoveAppScore(string appId)
        {
            var cmd = sqliteConn.CreateCommand();
            cmd.CommandText = DELETE_APP_QUERY;
            cmd.Parameters.AddWithValue("@name", appId);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            Log.Info("Tray_Application", "App Removed from DB: " + appId);
        }

        /// <summary>
        /// Returns up to count rows as name-to-score pairs, highest score first, with each score
        /// read back as an integer.
        /// </summary>
        public static Dictionary<string, int> ReadData(int count)
        {
            var cmd = sqliteConn.CreateCommand();
            cmd.CommandText = SELECT_APPS_QUERY + count.ToString() + ";";
            Dictionary<string, int> appDictionary = new Dictionary<string, int> { };
            var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Column 0 is NAME and column 1 is SCORE, following the table's declared column
                // order under SELECT *.
                string appName = reader.GetString(0);
                int score = reader.GetInt32(1);
                Log.Info("Tray_Application", "appName " + appName + " score " + score);
                try
                {
                    // If two rows share a name, Add throws for the second one, which is logged and
                    // skipped, so the higher-scoring row is kept.
                    appDictionary.Add(appName, score);
                }
                catch (Exception e)
                {
                    Log.Error("Tray_Application", "Error " + e.Message);
                }
            }
            cmd.Dispose();
            return appDictionary;
        }

        /// <summary>
        /// Closes the shared connection that every other method queries through.
        /// </summary>
        public static void Disconnect()
        {
            sqliteConn.Close();
        }
    }
}
