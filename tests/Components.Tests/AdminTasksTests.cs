/*
 * Runs AdminTasks.exe as a separate process with /ul arguments and checks how each
 * "name|enabled|file" entry is stored. The entries are read back through the registry and through
 * Log in this process. The tests also check that disabling keeps the stored path and stops
 * writing, and that wrong arguments or malformed entries change nothing and give the expected exit
 * code.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Telvonex.LoggerRegistryConfig;
using Xunit;

namespace Components.Tests
{
    public class AdminTasksTests
    {
        /// <summary>
        /// Each test instance makes sure the TestRegistry directory exists before any file in it is
        /// named.
        /// </summary>
        public AdminTasksTests() => Directory.CreateDirectory(TestRegistry.Dir);

        private static int RunAdminTasks(string arguments)
        {
            // Started as the tray app starts it: the .exe with one argument string (Mono runs a managed .exe).
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdminTasks.exe");
            // Started without the shell so the exit code can be read; the test fails if the
            // process runs longer than 30 s.
            using (var process = Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                Assert.True(process.WaitForExit(30000), "AdminTasks did not exit");
                return process.ExitCode;
            }
        }

        [Fact]
        public void UpdateLogging_StoresEachEntry_ThatLogInAnotherProcessReadsAndWritesTo()
        {
            var fileA = TestRegistry.File("admin-a.log");
            var fileB = TestRegistry.File("admin-b.log");

            // Admin Key E was never written: disabling it stores it disabled, without a file.
            Assert.Equal(0, RunAdminTasks($"/ul \"Admin Key A\"|1|\"{fileA}\" \"Admin Key B\"|1|\"{fileB}\" \"Admin Key E\"|0|\"x.log\""));

            using (var entry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Telvonex Communications\Logging\Admin Key E"))
            {
                // The key is read from HKLM: Enabled must be 0 and LogFile empty.
                Assert.Equal((0, string.Empty), ((int)entry.GetValue("Enabled"), (string)entry.GetValue("LogFile")));
            }

            // Init looks settings up by key, so each key gives back the file AdminTasks stored for
            // it.
            Log.Init("Reader", "Admin Key B");
            Assert.Equal(fileB, Log.Settings.LogFile);
            Log.Init("Reader", "Admin Key A");
            Assert.Equal(fileA, Log.Settings.LogFile);
            Log.Debug("written after {0}", "AdminTasks");
            // This process writes into the file that the other process registered.
            Assert.Contains("written after AdminTasks", File.ReadAllText(fileA));
        }

        [Fact]
        public void Disable_KeepsStoredPath_AndStopsLogging()
        {
            var file = TestRegistry.File("admin-disabled.log");
            Assert.Equal(0, RunAdminTasks($"/ul \"Admin Key C\"|1|\"{file}\""));

            // Disabling with a different path keeps the first path stored.
            Assert.Equal(0, RunAdminTasks($"/ul \"Admin Key C\"|0|\"{TestRegistry.File("ignored.log")}\""));

            Log.Init("Reader", "Admin Key C");
            Assert.Equal(file, Log.Settings.LogFile);
            Log.Error("not written");
            // Nothing was written, so the file was never created.
            Assert.False(File.Exists(file));
        }

        [Theory]
        [InlineData("", 1)]                                  // no arguments: usage
        [InlineData("/ul \"Admin Key D\"|1", 0)]            // not three parts: skipped
        [InlineData("/other \"Admin Key D\"|1|\"x.log\"", 0)] // not /ul: nothing changed
        public void ExitCodes_AndSkippedEntries(string arguments, int exitCode)
        {
            Assert.Equal(exitCode, RunAdminTasks(arguments));

            Log.Init("Reader", "Admin Key D");
            // With any of these arguments key D is left with no stored file.
            Assert.Equal(string.Empty, Log.Settings.LogFile);
        }
    }
}
