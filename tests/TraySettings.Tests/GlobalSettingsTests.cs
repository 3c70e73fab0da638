/*
 * Opens the settings window modally, inside a fresh configuration folder per test, and checks what
 * each action leaves behind. It covers the saved settings file, the Mono registry values that hold
 * the log settings, the log files themselves, and the diagnostics archive. ShowSettings runs the
 * test body once the "Settings" dialog is up and returns its result. Stored() reloads the
 * parameters from disk, and Stored(key, name) reads one registry value. The shared "configuration"
 * collection keeps these tests from running alongside others that use the same folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTrackingTrayApp;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Settings;
using TestHelpers;
using Xunit;

namespace TraySettings.Tests
{
    /// <summary>The settings window: global settings, debug logging and the diagnostics report.</summary>
    [Collection("configuration")]
    public sealed class GlobalSettingsTests
    {
        /// <summary>
        /// The component debug-log folder sits beside the configuration folder, under its parent.
        /// </summary>
        private static readonly string ComponentLogs = Path.Combine(Path.GetDirectoryName(ConfigurationFolder.Dir), "Components", "DebugLogs");

        public GlobalSettingsTests() => ConfigurationFolder.Fresh();

        /// <summary>Shows the settings window modally, as the tray does, and lets <paramref name="use"/> work in it.</summary>
        private static DialogResult ShowSettings(Action<SettingsForm, GlobalSettingsUserControl> use)
        {
            // Captured by the closure so the dialog's result can be returned after Ui.Run.
            var result = DialogResult.None;
            Ui.Run(() =>
            {
                using (var form = new SettingsForm())
                {
                    Ui.WithDialog("Settings", f => use(form, Ui.Field<GlobalSettingsUserControl>(form, "settingsUserControl")),
                        () => result = form.ShowDialog());
                }
            });
            return result;
        }

        private static Parameters Stored()
        {
            // Reset first, so the returned values come only from the file and not from what the
            // window left in memory.
            UserSettings.Parameters = new Parameters();
            new TrackerConfigurationService().LoadParametersFromXml(Parameters.ParameterFile);
            return UserSettings.Parameters;
        }

        /// <summary>
        /// A stored log setting, read from Mono's registry files: within one process Mono keeps the
        /// values it once read, and AdminTasks writes them from another process.
        /// </summary>
        private static string Stored(string key, string name) =>
            XDocument.Load(Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software",
                    "telvonex communications", "logging", key.ToLowerInvariant(), "values.xml"))
                .Root.Elements("value").Single(v => (string)v.Attribute("name") == name).Value;

        [Fact]
        public void CloseAndRestart_SavesTheChosenSettingsToSettingsXml()
        {
            var result = ShowSettings((form, control) =>
            {
                // Close starts disabled; it must be enabled by the changes below, or PerformClick
                // would do nothing.
                Assert.False(Ui.Field<Button>(form, "closeButton").Enabled);
                Ui.Field<SliderControl>(control, "returnToHomeSliderControl").Value = 120;
                // Index 1 is expected to store VideoParameters(8, 50, 320).
                Ui.Field<ComboBox>(control, "videoQualityComboBox").SelectedIndex = 1;
                Ui.Field<ComboBox>(control, "certificateTrustPolicyComboBox").SelectedIndex = 1;
                Ui.Field<Button>(form, "closeButton").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result); // the tray then restarts the service
            var stored = Stored();
            Assert.Equal(120, stored.ReturnToHomeTimeoutSeconds);
            Assert.Equal(new VideoParameters(8, 50, 320), stored.VideoParameters);
            Assert.True(stored.AllowUntrustedCertificates);
        }

        [Fact]
        public void VideoParametersOfNoProfile_ShowAsCustom_AndAreKept()
        {
            // Video parameters that match no entry in the combo box.
            UserSettings.Parameters.VideoParameters = new VideoParameters(10, 20, 480);
            new TrackerConfigurationService().SaveParametersToXml(Parameters.ParameterFile);

            object shown = null;
            ShowSettings((form, control) =>
            {
                shown = Ui.Field<ComboBox>(control, "videoQualityComboBox").SelectedItem;
                // Closing without a change must leave the file's values as they were.
                form.Close();
            });

            Assert.Equal("Custom", shown);
            Assert.Equal(new VideoParameters(10, 20, 480), Stored().VideoParameters);
        }

        [Fact]
        public void Default_ResetsTheSettings_KeepsTheInstallation_AndTurnsDebugLoggingOff()
        {
            // Every value set here differs from the defaults, except the installation id, which
            // must survive.
            var installation = UserSettings.Parameters.InstallationId;
            UserSettings.Parameters.ReturnToHomeTimeoutSeconds = 99;
            UserSettings.Parameters.AllowUntrustedCertificates = true;
            UserSettings.Parameters.UsageDataCollectionEnabled = true;
            new TrackerConfigurationService().SaveParametersToXml(Parameters.ParameterFile);

            ShowSettings((form, control) =>
            {
                Ui.Field<Button>(form, "defaultButton").PerformClick();
                Assert.True(Ui.Field<Button>(form, "closeButton").Enabled);
                form.Close();
            });

            var stored = Stored();
            // Default resets the timeout to 30, turns untrusted certificates off and restores the
            // default video parameters, but keeps the installation id and usage-data setting.
            Assert.Equal(30, stored.ReturnToHomeTimeoutSeconds);
            Assert.False(stored.AllowUntrustedCertificates);
            Assert.Equal(new Parameters().VideoParameters, stored.VideoParameters);
            Assert.Equal(installation, stored.InstallationId);
            Assert.True(stored.UsageDataCollectionEnabled);
            // Debug logging off leaves the tray app's LogLevel at 2.
            Assert.Equal("2", Stored("TELVONEX Radar Tracking Tray App", "LogLevel"));
        }

        [Fact]
        public void DebugLoggingToggle_SwitchesTheMediaParserLogs_AndTheTrayLevel()
        {
            var trayLog = Path.Combine(ComponentLogs, "TELVONEX_Radar_Tracking_Tray_App.log");
            // An absent log file reads as empty.
            string Read() => File.Exists(trayLog) ? File.ReadAllText(trayLog) : "";
            void Toggle() => ShowSettings((form, control) =>
            {
                // The toggle button sits inside the caption control and is clicked through its
                // OnClick.
                Ui.Raise(Ui.Field<Control>(Ui.Field<Caption>(control, "debugLoggingCaption"), "toggleButton"), "OnClick", EventArgs.Empty);
                form.Close();
            });

            Toggle();

            // Both media components get logging enabled and a LogFile under ComponentLogs;
            // GetFullPath normalises the stored path before comparing.
            foreach (var (key, file) in new[] { ("TelvonexRTPSrcFilter", "TelvonexRTPSrcFilter.log"), ("TELVONEX Media Parser", "RalbeRen.log") })
            {
                Assert.Equal("1", Stored(key, "Enabled"));
                Assert.Equal(Path.Combine(ComponentLogs, file), Path.GetFullPath(Stored(key, "LogFile")));
            }
            // With debug on, the tray app's level is 3.
            Assert.Equal("3", Stored("TELVONEX Radar Tracking Tray App", "LogLevel"));
            Assert.True(Stored().DebugParameters.EnableDebugLogging);
            // A unique marker, so text from other runs cannot match.
            var marker = Guid.NewGuid().ToString();
            Log.Debug("debug on " + marker);
            Assert.Contains("debug on " + marker, Read());

            Toggle();

            Assert.Equal("0", Stored("TELVONEX Media Parser", "Enabled"));
            Assert.Equal("2", Stored("TELVONEX Radar Tracking Tray App", "LogLevel"));
            Assert.False(Stored().DebugParameters.EnableDebugLogging);
            Log.Debug("debug off " + marker);
            Log.Info("info " + marker);
            // With debug off, debug lines are dropped but info lines still reach the log.
            Assert.DoesNotContain("debug off " + marker, Read());
            Assert.Contains("info " + marker, Read());
        }

        [Fact]
        public void DiagnosticsReport_ZipsTheConfiguration_WithEveryComponentsLogFiles()
        {
            // A report in a subfolder is expected in the archive as Diagnostics/unit/report.htm.
            Directory.CreateDirectory(Parameters.DiagnosticsDirectory + "/unit");
            File.WriteAllText(Parameters.DiagnosticsDirectory + "/unit/report.htm", "report");
            var logs = Directory.CreateDirectory(Path.Combine(ConfigurationFolder.Temp, "logs")).FullName;
            // The media parser wrote two files (rolled); the RTP source never had settings.
            foreach (var (key, file) in new[] { ("TELVONEX Media Parser", "RalbeRen.log"), ("TELVONEX Radar Autotracking for PTZ", "service.log"), ("TELVONEX Radar Tracking Tray App", "tray.log") })
            {
                File.WriteAllText(Path.Combine(logs, file), key);
                // Each component key gets a log file setting pointing at its file here.
                Log.Init("Test", key);
                Log.Settings = new LogSettings(Path.Combine(logs, file), true);
            }
            // A rolled copy of the media parser's log must be collected too.
            File.WriteAllText(Path.Combine(logs, "RalbeRen.log.1"), "older");
            var zip = Path.Combine(ConfigurationFolder.Temp, "diagnostics.zip");

            ShowSettings((form, control) =>
            {
                // The Save As dialog is answered with the zip path while the save button is
                // clicked.
                Ui.WithDialog("Save As", dialog => Ui.SaveAs(dialog, zip), () => Ui.Field<Button>(control, "saveDiagnosticsButton").PerformClick());
                form.Close();
            });

            using (var archive = ZipFile.OpenRead(zip))
            {
                // Separators are normalised so the names compare the same on any platform.
                var names = archive.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                // The bare "Logs/" directory entry is filtered out, and names are sorted
                // ordinally.
                Assert.Equal(new[] { "Logs/RalbeRen.log", "Logs/RalbeRen.log.1", "Logs/service.log", "Logs/tray.log" },
                    names.Where(n => n.StartsWith("Logs/") && n != "Logs/").OrderBy(n => n, StringComparer.Ordinal));
                Assert.Contains("Diagnostics/unit/report.htm", names);
                Assert.Contains("settings.xml", names);
            }
            // No Logs folder is left in the configuration folder afterwards.
            Assert.False(Directory.Exists(Path.Combine(ConfigurationFolder.Dir, "Logs")));
        }
    }
}
