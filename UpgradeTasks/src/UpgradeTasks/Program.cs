/*
 * Runs the installer hook named by the first argument. It builds an ordered list of steps for that
 * hook, such as stopping or starting the service and the tray manager. The steps then run directly
 * when the second argument is /silent, or otherwise inside a TaskWindow that shows progress. The
 * process exits with 0 on success, -1 for a missing or unknown hook, and -2 when a step fails or
 * the window closes without OK. All messages go to Trace with a fixed prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telvonex.RadarTracker.Util;
using UpgradeTasks.Properties;

namespace UpgradeTasks
{
    static class Program
    {
        /// <summary>
        /// The name ServiceManager uses to look up the service; the two names below serve as
        /// process names for GetProcessesByName.
        /// </summary>
        private static string serviceName = "TELVONEX Radar Autotracking for PTZ";
        static readonly string serviceExecutable = "RadarTrackingService";
        static readonly string trayAppExecutable = "RadarTrackingTrayApp";
        /// <summary>
        /// Read when the class is initialised, so the manager is started from the working directory
        /// the program was launched in.
        /// </summary>
        static string trayAppDirectory = Environment.CurrentDirectory;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (args.Length == 0)
            {
                Log("No input args");
                Environment.Exit(-1);
                return;
            }

            bool silent = false;
            string actionString = args[0];

            if (args.Length > 1)
            {
                // Only an exact second argument of /silent skips the window; any other value, and
                // any further argument, is ignored.
                silent = args[1] == "/silent";
            }

            int exitCode;

            List<ActionDefinition> actionDefinitionList = new List<ActionDefinition>();

            switch (actionString)
            {
                // Both hooks share the same teardown, and the service is stopped before the
                // manager process is killed.
                case "BeforeUpgrade":
                case "BeforeUninstall":
                    actionDefinitionList.Add(new ActionDefinition(StopService, "Stopping service"));
                    actionDefinitionList.Add(new ActionDefinition(CloseManager, "Closing manager"));
                    actionDefinitionList.Add(new ActionDefinition(WaitOneSec, "Finishing up"));
                    break;

                case "AfterInstall":
                    actionDefinitionList.Add(new ActionDefinition(StartService, "Starting service"));
                    actionDefinitionList.Add(new ActionDefinition(StartManager, "Starting manager"));
                    break;

                // These hooks leave the list empty, so both paths finish at once with exit code 0;
                // the window still opens briefly and shows Done.
                case "AfterUninstall":
                    break;

                case "VerifyEnvironment":
                    break;

                default:
                    Log("Unsupported action: " + actionString);
                    Environment.Exit(-1);
                    return;
            }

            if (silent)
            {
                exitCode = RunActionList(actionDefinitionList);
            }
            else
            {
                var wnd = new TaskWindow(actionDefinitionList);
                Application.Run(wnd);

                // The window starts as Abort and switches to OK only after every step has finished
                // without cancellation, so a failure or Cancel gives -2.
                exitCode = wnd.DialogResult == DialogResult.OK ? 0 : -2;
            }

            Log($"Upgrade tasks completed (exit code: {exitCode})");
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// Runs steps in order with no way to cancel and stops at the first exception: if the
        /// second of three steps throws, the third never runs and the result is -2.
        /// </summary>
        private static int RunActionList(List<ActionDefinition> actionList)
        {
            foreach (var action in actionList)
            {
                try
                {
                    action.Action(CancellationToken.None);
                }
                catch (Exception ex)
                {
                    Log("Action failed: " + action.Description + ": " + ex.Message);
                    return -2;
                }
            }

            return 0;
        }

        private static void StartService(CancellationToken ct)
        {
            Log("Starting service...");

            var scm = new ServiceManager(serviceName);
            if (!scm.IsInstalled)
            {
                Log("Service not installed");
                return;
            }

            // Blocks on the asynchronous start; a failure comes out of Wait as an exception, which
            // the caller catches and reports as a failed step.
            scm.StartServiceAsync(ct).Wait();

            Log("Service started");
        }

        private static void StopService(CancellationToken ct)
        {
            Log("Stopping service...");

            // Unlike StartService, a failure here does not fail the step: the service process is
            // killed instead, and teardown continues.
            try
            {
                var scm = new ServiceManager(serviceName);

                if (!scm.IsInstalled)
                {
                    Log("Service not installed");
                    return;
                }

                scm.StopServiceAsync(ct).Wait();
            }
            catch (Exception ex)
            {
                Log("Failed to stop service. " + ex.Message);
                KillProcess(serviceExecutable);
            }

            Log("Service stopped");
        }

        private static void StartManager(CancellationToken ct)
        {
            var managerAppPath = Path.Combine(trayAppDirectory, trayAppExecutable);
            Process.Start(managerAppPath);
        }

        private static void CloseManager(CancellationToken ct)
        {
            Log("Closing Manager...");

            KillProcess(trayAppExecutable);

            Log("Manager closed");
        }

        private static void WaitOneSec(CancellationToken ct)
        {
            // The pause ignores the token, so pressing Cancel does not shorten it.
            Task.Delay(1000).Wait();
        }

        private static void KillProcess(string processName)
        {
            Log("Killing process \"" + processName + "\"");

            // Every process with that name is targeted, not just the first; if none match, the
            // method only logs and returns.
            var processes = Process.GetProcessesByName(processName);

            if (processes.Length == 0)
            {
                Log("Could not find any processes with the name: " + processName);
                return;
            }

            foreach (var process in processes)
            {
                try
                {
                    // A failure for one process is logged and the loop goes on to the rest.
                    process.Kill();
                }
                catch (Exception ex)
                {
                    Log("Could not kill process " + process.StartInfo.FileName + ". " + ex.Message);
                }
            }
        }

        private static void Log(string text)
        {
            Trace.WriteLine("RadarTrackerInstaller: " + text);
        }
    }
}
