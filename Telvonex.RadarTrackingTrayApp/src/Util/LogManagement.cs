/*
 * Configures logging by launching AdminTasks.exe, found next to the executing assembly, with the
 * runas verb and a /ul argument built from a list of log configurations, and then sets
 * Log.Settings for this process itself. InitiateLogging turns on the two core logs, while
 * UpdateLogSettings switches the component logs on or off and sets this app's level to 3 or 2 to
 * match. Both wait at most ten seconds for AdminTasks, and a cancelled elevation or denied access
 * is logged rather than thrown. GetModuleLogFiles lists a log file together with the files whose
 * names start with it.
 */
using Telvonex.LoggerRegistryConfig;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    static class LogManagement
    {
        private const int LogFileSizeKb = 10000;
        private const int MaxNumberOfLogFiles = 10;
        private const int WaitTimeInMilliseconds = 10000; // ten seconds

        /// <summary>
        /// Names the same file as the tray app entry below, inside the directory that
        /// ComponentsLogDirectory returns.
        /// </summary>
        private static readonly string LogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
            + "\\Telvonex Communications\\Components\\DebugLogs\\TELVONEX_Radar_Tracking_Tray_App.log";

        // Names and log filenames are not translatable
        private static readonly List<LogConfiguration> CoreLogConfigurationList = new List<LogConfiguration>
        {
            new LogConfiguration("TELVONEX Radar Autotracking for PTZ", "RadarTrackingService", "TELVONEX_Radar_Autotracking_for_PTZ.log" ),
            new LogConfiguration("TELVONEX Radar Tracking Tray App", "RadarTrackingTrayApp", "TELVONEX_Radar_Tracking_Tray_App.log" )
        };

        /// <summary>
        /// Unlike the core entries, these are written with 1 or 0 depending on the flag passed to
        /// UpdateLogSettings.
        /// </summary>
        private static readonly List<LogConfiguration> NugetLogConfigurationList = new List<LogConfiguration>
        {
            new LogConfiguration("TelvonexRTPSrcFilter", "RtpSrc", "TelvonexRTPSrcFilter.log"),
            new LogConfiguration("TELVONEX Media Parser", "AMP", "RalbeRen.log")
        };

        private static DirectoryInfo ComponentsLogDirectory
        {
            get
            {
                var commonApplicationDataDir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                // Each read calls CreateSubdirectory, which creates the folder when it is missing
                // and returns a new DirectoryInfo.
                return commonApplicationDataDir.CreateSubdirectory(@"Telvonex Communications\Components\DebugLogs");
            }
        }

        private static FileInfo AdminTasksExecutable
        {
            get
            {
                // CodeBase is a file URI whose path part is escaped, so it is unescaped before the
                // directory is taken; %20, for example, becomes a space.
                var path = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path;
                return new FileInfo(Path.GetDirectoryName(Uri.UnescapeDataString(path)) + "\\AdminTasks.exe");
            }
        }

        public static void InitiateLogging()
        {
            // Both public methods that configure logging depend on this executable and fail at
            // once without it.
            if (!AdminTasksExecutable.Exists)
            {
                throw new Exception("AdminTasks.exe not found");
            }

            if (!ComponentsLogDirectory.Exists)
            {
                ComponentsLogDirectory.Create();
            }

            try
            {
                // Starting from "/ul", each entry appends a space, the quoted key, "|1|" and the
                // quoted full log path; the two core entries give /ul "key1"|1|"dir\file1"
                // "key2"|1|"dir\file2".
                var commandLineUsageParameters = CoreLogConfigurationList.Aggregate("/ul", (current, configuration) => 
                    $"{current} \"{configuration.Key}\"|1|\"{ComponentsLogDirectory + @"\" + configuration.DefaultLogFilename}\"");

                Log.Debug($"{AdminTasksExecutable.FullName} {commandLineUsageParameters}");

                // The runas verb requests elevation, which is why a cancelled prompt arrives as a
                // Win32Exception below.
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    Verb = "runas",
                    FileName = AdminTasksExecutable.FullName,
                    Arguments = commandLineUsageParameters
                };

                using (var process = Process.Start(startInfo))
                {
                    // Process.Start can return null, hence the null check; after ten seconds the
                    // method continues even if AdminTasks is still running.
                    process?.WaitForExit(WaitTimeInMilliseconds);
                }

                // Log component is shared between different processes on the same computer, so set it here, since AdminTasks cannot do this, when called from here.
                Log.Settings = new LogSettings(LogFilePath, LogFileSizeKb, MaxNumberOfLogFiles,
                    Telvonex.RadarTracker.Configuration.UserSettings.Parameters.DebugParameters.EnableDebugLogging ? 3 : 2,
                    0, false);
            }
            catch (Exception e)
            {
                // Error code 1223 is logged as a user abort; in that case the Log.Settings
                // assignment above is skipped.
                if (e is Win32Exception win32Exception && win32Exception.NativeErrorCode == 1223)
                {
                    Log.Info("AdminTasks was aborted by user");
                }
                else if (e is UnauthorizedAccessException)
                {
                    Log.Warn("Failed to update log settings. Start the tray app as administrator to change log-level for the tray app.");
                }
                else
                {
                    // Any other exception propagates to the caller.
                    throw;
                }
            }
        }

        public static LogSettings LoadLogSettings(LogConfiguration info)
        {
            // Switches the shared Log object to the given configuration before its settings are
            // read.
            Log.Init(info.Name, info.Key);
            return Log.Settings; // Log object requires debug parameters to be updated from log config file
        }

        public static void UpdateLogSettings(bool enable)
        {
            if (!AdminTasksExecutable.Exists)
            {
                throw new Exception("AdminTasks.exe not found");
            }

            try
            {
                // Uses the same format as InitiateLogging, but each entry gets 1 when enabling and
                // 0 when disabling.
                var commandLineUsageParameters = NugetLogConfigurationList.Aggregate("/ul", (current, configuration) => $"{current} \"{configuration.Key}\"|{(enable ? "1" : "0")}|\"{ComponentsLogDirectory + @"\" + configuration.DefaultLogFilename}\"");

                Log.Debug($"{AdminTasksExecutable.FullName} {commandLineUsageParameters}");

                using (var process = Process.Start(new ProcessStartInfo { Verb = "runas", FileName = AdminTasksExecutable.FullName, Arguments = commandLineUsageParameters }))
                {
                    process?.WaitForExit(WaitTimeInMilliseconds);
                    // Log is first initialised with empty values, then initialised again for the
                    // tray app before its settings are replaced.
                    Log.Init(string.Empty, string.Empty);

                    // Log component is shared between different processes on the same computer, so set it here, since AdminTasks cannot do this, when called from here.
                    Log.Init("RadarTrackingTrayApp", "TELVONEX Radar Tracking Tray App");
                    // Sets level 3 when enabling and 2 when disabling, the same choice
                    // InitiateLogging makes from the debug-logging setting.
                    Log.Settings = new LogSettings(LogFilePath, LogFileSizeKb, MaxNumberOfLogFiles, enable ? 3 : 2, 0, false);
                }
            }
            catch (Exception e)
            {
                if (e is Win32Exception win32Exception && win32Exception.NativeErrorCode == 1223)
                {
                    Log.Info("AdminTasks was aborted by user");
                }
                else if (e is UnauthorizedAccessException)
                {
                    Log.Warn("Failed to update log settings. Start the tray app as administrator to change log-level for the tray app.");
                }
                else
                {
                    throw;
                }
            }
        }

        public static IList<FileInfo> GetModuleLogFiles(LogSettings logSettings)
        {
            var files = new List<FileInfo>();

            // A blank path, or a file that does not exist, yields an empty list rather than an
            // error.
            if (string.IsNullOrWhiteSpace(logSettings.LogFile))
                return files;
            var logFile = logSettings.LogFile;
            if (!File.Exists(logFile)) return files;

            var fi = new FileInfo(logFile);
            // GetDirectoryName returns null only for a root path, which is turned into an
            // InvalidOperationException.
            var di = new DirectoryInfo(Path.GetDirectoryName(logSettings.LogFile) ?? throw new InvalidOperationException());
            // Matches the file itself and any name that starts with it, such as App.log, App.log.1
            // and App.log.2.
            var logFiles = di.GetFiles(fi.Name + "*");
            files.AddRange(logFiles);

            return files;
        }
    }
}
