/*
 * Runs the tray executable under mono as a child process with a service verb and checks its exit
 * code, a lock file that exists while the service runs, and the test service's own log of OnStart
 * and OnStop. SERVICE_STANDIN_DIR points at a per-test folder whose file named after the service
 * holds the path of a copied test service executable. Removing that file is enough to make a verb
 * fail.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RadarTrackingTrayApp.Tests
{
    /// <summary>
    /// The service verbs, run as the tray runs them: this program again with the verb, here against
    /// a Service Control Manager stand-in folder of the test's own.
    /// </summary>
    public sealed class VerbTests : IDisposable
    {
        /// <summary>
        /// Must match the name the tray program looks for; the registration and lock file names
        /// derive from it.
        /// </summary>
        private const string ServiceName = "TELVONEX Radar Autotracking for PTZ";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "trayverbs-" + Guid.NewGuid().ToString("N"));
        private readonly string serviceLog;

        public VerbTests()
        {
            var bin = Path.Combine(folder, "bin");
            Directory.CreateDirectory(bin);
            var service = Path.Combine(bin, "UpgradeTasks.TestService.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradeTasks.TestService.exe"), service);
            serviceLog = Path.Combine(bin, "TestService.log");
            // The registration file's content is the path of the service executable.
            File.WriteAllText(Path.Combine(folder, ServiceName + ".service"), service);
        }

        [Fact]
        public void StartRestartAndStopRunTheInstalledServiceAndExitWithZero()
        {
            Assert.Equal(0, RunVerb("start-service"));
            // The lock file exists only while the service runs.
            Assert.True(File.Exists(LockFile));
            Assert.Equal(0, RunVerb("restart-service"));
            Assert.True(File.Exists(LockFile));
            Assert.Equal(0, RunVerb("stop-service"));
            Assert.False(File.Exists(LockFile));
            // Restart is a stop followed by a start, so two OnStart/OnStop pairs are logged.
            Assert.Equal(new[] { "OnStart", "OnStop", "OnStart", "OnStop" }, File.ReadAllLines(serviceLog));
        }

        [Fact]
        public void AVerbThatFailsExitsWithMinusOne()
        {
            File.Delete(Path.Combine(folder, ServiceName + ".service"));

            Assert.Equal(-1, RunVerb("start-service"));
        }

        public void Dispose()
        {
            // Stops a service left running, so no process remains once the folder is deleted.
            if (File.Exists(LockFile)) RunVerb("stop-service");
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Spaces in the service name become underscores in the lock file name.
        /// </summary>
        private string LockFile => Path.Combine(folder, ServiceName.Replace(' ', '_') + ".lock");

        private int RunVerb(string verb)
        {
            // RadarTrackingTrayApp.exe is expected in the test's own output folder, which is the
            // working directory.
            var startInfo = new ProcessStartInfo("mono", "RadarTrackingTrayApp.exe " + verb)
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            startInfo.EnvironmentVariables["SERVICE_STANDIN_DIR"] = folder;
            // A per-test registry folder; MONO_IOMAP=all lets Mono match paths case-insensitively
            // and with backslashes.
            startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(folder, "registry");
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(startInfo))
            {
                // A verb that runs past 60 seconds fails the test.
                Assert.True(process.WaitForExit(60000), verb + " did not end");
                // A Unix exit status is one byte, so -1 arrives as 255.
                return (sbyte)process.ExitCode;
            }
        }
    }
}
