/*
 * Persists two sets of data: the parameters, as an XML file at Parameters.ParameterFile, and the
 * tracker configuration, as an XML file with a ".bkp" copy beside it. All reading and writing goes
 * through a TrackerConfigurationService. Most failures are reported through
 * TrackerFactory.Instance.TrackError, and configuration failures are also logged. Configuration
 * loading falls back in turn to the backup, then to defaults, and finally to ending the process if
 * the user declines the defaults.
 */
using System;
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTrackingTrayApp.Util;
using System.IO;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Properties;

namespace Telvonex.RadarTrackingTrayApp.Persistence
{
    sealed class PersistenceService : IPersistenceService
    {
        private readonly ITrackerConfigurationService trackerConfigurationService;

        /// <summary>
        /// Both paths are read once in the constructor, so later changes to
        /// UserSettings.Parameters.ConfigurationFile do not reach this instance.
        /// </summary>
        private readonly string configurationFile;
        private readonly string configurationBackup;

        public PersistenceService() {
            configurationFile = UserSettings.Parameters.ConfigurationFile;
            // For example, "tracker.xml" gives the backup path "tracker.xml.bkp".
            configurationBackup = configurationFile + ".bkp";
            trackerConfigurationService = new TrackerConfigurationService();
        }

        /// <summary>
        /// Reads the parameter file if it exists, then always writes the parameters back, which
        /// creates the file on first run; any exception is reported and not rethrown.
        /// </summary>
        public void LoadParameters()
        {
            try {
                if (File.Exists(Parameters.ParameterFile))
                {
                    trackerConfigurationService.LoadParametersFromXml(Parameters.ParameterFile);
                }
                SaveParameters();
            } catch (Exception exc) {
                TrackerFactory.Instance.TrackError("Load Parameters Failed", exc);
            }
        }

        /// <summary>
        /// A new file gets its directory created first and is then given full control for the local
        /// user group; an existing file is overwritten in place.
        /// </summary>
        public void SaveParameters()
        {
            try {
                if (File.Exists(Parameters.ParameterFile)) {
                    trackerConfigurationService.SaveParametersToXml(Parameters.ParameterFile);

                } else {
                    Directory.CreateDirectory(Parameters.ConfigurationDirectory);
                    trackerConfigurationService.SaveParametersToXml(Parameters.ParameterFile);
                    FileSystemPermissionService.SetFullControlForLocalUserGroup(Parameters.ParameterFile);
                }
            } catch (Exception exc) {
                TrackerFactory.Instance.TrackError("Save Parameters Failed", exc);
            }
        }

        /// <summary>
        /// Replaces the parameters with defaults but carries over the installation id, the
        /// configuration file path and the usage-data setting.
        /// </summary>
        public void ResetParameters() {
            var installationId = UserSettings.Parameters.InstallationId;
            var fileName = UserSettings.Parameters.ConfigurationFile;
            var logUsage = UserSettings.Parameters.UsageDataCollectionEnabled;
            UserSettings.Parameters = new Parameters{
                    InstallationId = installationId,
                    ConfigurationFile = fileName,
                    UsageDataCollectionEnabled = logUsage
            };
        }

        /// <summary>
        /// If the main file loads, it is copied over the backup so the backup always holds the last
        /// readable configuration. If only the backup loads, it is returned and neither file is
        /// touched. If neither loads, the user picks between defaults and exiting with code 1.
        /// </summary>
        public TrackerConfiguration LoadConfiguration()
        {
            TrackerConfiguration configuration;
            if (!File.Exists(configurationFile)) {
                configuration = new TrackerConfiguration();
            } else if (LoadConfiguration(configurationFile, out configuration)) {
                File.Copy(configurationFile, configurationBackup, true);
                FileSystemPermissionService.SetFullControlForLocalUserGroup(configurationBackup);
            } else if (LoadConfiguration(configurationBackup, out configuration)) {
                return configuration;
            } else if (DialogResult.Yes == MessageBox.Show(Resources.ConfigurationLoadError, "Error",
                MessageBoxButtons.YesNo,MessageBoxIcon.Error)) 
            {
                // could not load configuration: use default
                configuration = new TrackerConfiguration();
            } else {
                // could not load configuration and user chose to exit, gracefully
                Environment.Exit(1);
            }
            return configuration;
        }

        /// <summary>
        /// A null directory name, such as for a root path, throws and lands in the catch. On any
        /// failure the error is reported and logged, the save is tried once more, and the first
        /// exception is then rethrown; an exception from the second attempt propagates instead.
        /// </summary>
        public void SaveConfiguration(TrackerConfiguration configuration)
        {
            try {
                Directory.CreateDirectory(Path.GetDirectoryName(configurationFile) ?? throw new InvalidOperationException());

                trackerConfigurationService.SaveConfigurationToXml(configurationFile, configuration);
                FileSystemPermissionService.SetFullControlForLocalUserGroup(configurationFile);
            } catch (Exception exc) {
                TrackerFactory.Instance.TrackError("Save Configuration Failed", exc);
                Log.Error("Failed to save configuration to file: {0}\n{1}.", configurationFile, exc);
                trackerConfigurationService.SaveConfigurationToXml(configurationFile, configuration);
                throw;
            }
        }

        /// <summary>
        /// Never throws: on any error it reports and logs it, sets configuration to null and
        /// returns false.
        /// </summary>
        bool LoadConfiguration(String file, out TrackerConfiguration configuration) {
            try {
                configuration = trackerConfigurationService.LoadConfigurationFromXml(file);
            } catch (Exception exc) {
                TrackerFactory.Instance.TrackError("Load Configuration Failed", exc);
                Log.Error("Failed to load configuration from file: {0}\n{1}.", file, exc);
                configuration = null;
                return false;
            }
            return true;
        }
    }
}
