/*
 * Starts the tray app, or runs one command against the Windows service when given a verb, then
 * exits. With no arguments it loads persisted parameters, sets up tracking and network settings,
 * and runs the message loop around MainForm. With a verb it uses ServiceManager to start, stop or
 * restart the service. The import verb instead stops the service, backs up, imports, restarts the
 * service and launches a new tray instance, while an about box keeps a message loop running.
 * Command failures set a negative exit code and are logged or tracked.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTrackingTrayApp.About;
using Telvonex.RadarTrackingTrayApp.Persistence;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Settings;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp
{
    internal static class Program
    {
        /// <summary>
        /// Name handed to ServiceManager both for the command verbs and during configuration
        /// import.
        /// </summary>
        public static string ServiceName => "TELVONEX Radar Autotracking for PTZ";
        /// <summary>
        /// Verbs are matched to the first argument by exact, case-sensitive equality. An unmatched
        /// verb runs nothing but still waits the three seconds below.
        /// </summary>
        public static string StartServiceVerb => "start-service";
        public static string StopServiceVerb => "stop-service";
        public static string RestartServiceVerb => "restart-service";
        public static string ImportConfigurationVerb => "import-configuration";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        [SuppressMessage("Usage", "VSTHRD002:Avoid problematic synchronous waits", Justification = "Legacy code")]
        private static void Main(string[] args)
        {
            Log.Init("RadarTrackingTrayApp", "TELVONEX Radar Tracking Tray App");
            LogManagement.InitiateLogging();

            // Any argument selects command mode, which never opens the tray UI.
            if (args.Length >= 1)
            {
                try
                {
                    var serviceManager = new ServiceManager(ServiceName);
                    if (args[0] == StartServiceVerb)
                    {
                        Log.Info("Start service command");
                        serviceManager.StartServiceAsync().Wait();
                    }
                    else if (args[0] == StopServiceVerb)
                    {
                        Log.Info("Stop service command");
                        serviceManager.StopServiceAsync().Wait();
                    }
                    else if (args[0] == RestartServiceVerb)
                    {
                        Log.Info("Restart service command");
                        serviceManager.RestartServiceAsync().Wait();
                    }
                    else if (args[0] == ImportConfigurationVerb)
                    {
                        // The configuration path comes from the second argument. If it is absent,
                        // the index throws and the catch below records a command error with exit
                        // code -1.
                        Log.Info($"Import configuration command: {args[1]}");
                        RunImportProcedure(args);
                    }

                    // Holds the process for three seconds after the command before Main returns.
                    Thread.Sleep(3000);
                }
                catch (Exception ex)
                {
                    // Wait() wraps task failures in AggregateException, so its first inner
                    // exception is the one classified below.
                    if (ex is AggregateException aggEx)
                    {
                        aggEx.Flatten();
                        ex = ex.InnerException;
                    }

                    // Exit codes are -2 for a service-control timeout and -1 for every other
                    // failure; success leaves the default 0.
                    if (ex is System.ServiceProcess.TimeoutException)
                    {
                        Log.Error($"Timeout occurred when performing command: {args[0]}");
                        Environment.ExitCode = -2;
                    }
                    else
                    {
                        TrackerFactory.Instance.TrackError("Perform Command Error", ex, $"Verb: {args[0]}");
                        Environment.ExitCode = -1;
                    }
                }
            }
            else
            {
                // Persisted parameters are loaded before tracking and network setup, and before
                // the main form exists.
                IPersistenceService persistenceService = new PersistenceService();
                persistenceService.LoadParameters();

                ApplicationTrackingHelper.Init();

                try
                {
                    InitNetworkSettings();

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        // Mono's loop never runs timers (the status monitor) while the main form it
                        // was handed stays hidden, so there the hidden form is made and the loop runs
                        // on its own.
                        new MainForm { Visible = true };
                        Application.Run();
                    }
                    else
                    {
                        // On Windows the message loop lasts as long as MainForm, and closing the
                        // form ends Main.
                        Application.Run(new MainForm());
                    }
                }
                catch (Exception ex)
                {
                    // Failures escaping the UI loop are only tracked, and Main then returns
                    // normally.
                    TrackerFactory.Instance.TrackException(ex);
                }
            }
        }

        /// <summary>
        /// Runs the import on a worker thread while the about box keeps a message loop alive on
        /// this thread. The about box is created before FromCurrentSynchronizationContext because
        /// creating a control installs the Windows Forms synchronization context on the thread; the
        /// continuation then runs on the UI thread, where it can show a message box and close the
        /// form.
        /// </summary>
        private static void RunImportProcedure(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var aboutBox = new AboutBox(true)
            {
                ShowInTaskbar = false
            };

            ImportConfigurationAsync(args).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Environment.ExitCode = -1;
                    aboutBox.Hide();

                    // The task's AggregateException is unwrapped to its inner exception, so the
                    // message box shows the actual cause.
                    Exception ex = t.Exception?.InnerException ?? t.Exception ?? new Exception("Import failed");
                    string message = $"An error occurred during import of configuration.\n{ex.Message}\n\nStart the program manually from Start menu, and try again.";

                    MessageBox.Show(message, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    TrackerFactory.Instance.TrackError("Import Configuration Error", ex);
                }

                // The about box is closed in both outcomes, which ends Application.Run below and
                // returns control to Main.
                aboutBox.Close();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            Application.Run(aboutBox);
        }

        /// <summary>
        /// Requires administrator rights. It stops the service, takes a backup, imports the file
        /// named by args[1], starts the service again and launches a new copy of the program with
        /// no arguments, which therefore runs as the tray app. Any throw faults the returned task
        /// instead of reaching the caller directly.
        /// </summary>
        private static Task ImportConfigurationAsync(string[] args)
        {
            return Task.Run(() =>
            {
                if (!IsAdministrator())
                {
                    throw new Exception("Administrator rights is required.");
                }

                var serviceManager = new ServiceManager(ServiceName);
                var migration = new MigrationService();

                Log.Debug("Stopping service");
                // The service is started again only after a successful import, so a throw anywhere
                // before that leaves it stopped.
                serviceManager.StopServiceAsync().Wait();
                Log.Debug("Service stopped");

                try
                {
                    // Missing mandatory files only log a warning and the import goes ahead; any
                    // other backup exception faults the task.
                    migration.Backup();
                    Log.Info("Backup created");
                }
                catch (FileNotFoundException ex)
                {
                    Log.Warn($"Could not create backup. Mandatory files missing. {ex.Message}");
                }

                Thread.Sleep(1000);

                migration.Import(args[1]);

                Log.Info("Configuration imported");

                Log.Debug("Starting service");
                serviceManager.StartServiceAsync().Wait();
                Log.Debug("Service started");

                Thread.Sleep(3000);

                Log.Debug("Starting tray app");
                if (System.Diagnostics.Process.GetCurrentProcess().MainModule != null)
                {
                    System.Diagnostics.Process.Start(System.Reflection.Assembly.GetEntryAssembly().Location);
                }
                else
                {
                    throw new Exception("Could not start process");
                }
            });
        }

        private static void InitNetworkSettings()
        {
            TlsSetting.EnableTlsSetting();
            // Limits each HTTP host to four concurrent connections and routes every server
            // certificate check through the shared callback.
            System.Net.ServicePointManager.DefaultConnectionLimit = 4;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidationService.Callback;
        }

        /// <summary>
        /// True when the current Windows identity belongs to the built-in Administrators role. The
        /// identity object is disposed once the check is done.
        /// </summary>
        private static bool IsAdministrator()
        {
            using (var identity = System.Security.Principal.WindowsIdentity.GetCurrent())
            {
                var principal = new System.Security.Principal.WindowsPrincipal(identity);
                return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
        }
    }
}
