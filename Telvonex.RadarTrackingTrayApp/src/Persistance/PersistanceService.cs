/*
 * Reads and writes the tray app's parameters file and its configuration file through an
 * IConfigurationService, and records failures to the tracker and log. The configuration path and
 * its ".bkp" backup path are fixed when the service is built. Loading the configuration tries the
 * main file first, then the backup, and then asks the user whether to start over or exit. Loading
 * parameters always ends by saving them again.
 */
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;
using System;
using System.IO;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Persistance
{
    class PersistanceService : IPersistanceService
    {
        private readonly string configurationFile;
        private readonly string configurationBackup;
        private readonly IConfigurationService configurationService;

        #region Public Methods

        public PersistanceService()
        {
            configurationFile = UserSettings.Parameters.ConfigurationFile;
            // For example, a configuration file "conf.xml" gets the backup path "conf.xml.bkp";
            // later changes to the configured path are not picked up by this instance.
            configurationBackup = configurationFile + ".bkp";
            configurationService = new ConfigurationService();
        }

        /// <summary>
        /// Loads the Parameters.
        /// </summary>
        public void LoadParameters()
        {
            // A missing file is not an error; the in-memory parameters stay as they are.
            bool isUpdating = File.Exists(Parameters.ParameterFile);
            try
            {
                if (isUpdating)
                {
                    configurationService.LoadParametersFromXML(Parameters.ParameterFile);
                }
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Load Parameters Failed", ex);
            }
            // Runs even when loading failed or no file existed, so the file is rewritten from the
            // current in-memory parameters.
            SaveParameters();
        }

        /// <summary>
        /// Saves the Parameters. 
        /// </summary>
        public void SaveParameters()
        {
            // Checked before writing, so permissions are granted only when this save creates the
            // file.
            bool isUpdating = File.Exists(Parameters.ParameterFile);
            try
            {
                // The folder may not exist on a first run.
                Directory.CreateDirectory(Path.GetDirectoryName(Parameters.ParameterFile));
                configurationService.SaveParametersToXML(Parameters.ParameterFile);
                if (!isUpdating)
                {
                    FileSystemPermissionService.SetFullControlForLocalUserGroup(Parameters.ParameterFile);
                }
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Save Parameters Failed", ex);
            }
        }

        /// <summary>
        /// Resets the Parameters.
        /// </summary>
        public void ResetParameters()
        {
            //keep custom fields
            Guid installationId = UserSettings.Parameters.InstallationId;
            String confFile = UserSettings.Parameters.ConfigurationFile;
            bool? usageDataCollection = UserSettings.Parameters.UsageDataCollectionEnabled;

            // Every property except the three kept values falls back to whatever a new Parameters
            // sets.
            UserSettings.Parameters = new Parameters();
            UserSettings.Parameters.InstallationId = installationId;
            UserSettings.Parameters.ConfigurationFile = confFile;
            UserSettings.Parameters.UsageDataCollectionEnabled = usageDataCollection;
        }
        
        /// <summary>
        /// Loads the configuration.
        /// </summary>
        public Configuration LoadConfiguration()
        {
            Configuration configuration;
            // With no main file, a new Configuration is returned and the backup is neither read
            // nor written.
            if (!File.Exists(configurationFile))
            {
                configuration = new Configuration();
            }
            else if (LoadConfiguration(configurationFile, out configuration))
            {
                // The backup is refreshed only after the main file has loaded, so it always holds
                // a configuration that loaded.
                File.Copy(configurationFile, configurationBackup, true);
                FileSystemPermissionService.SetFullControlForLocalUserGroup(configurationBackup);
            }
            else if (!LoadConfiguration(configurationBackup, out configuration))
            {
                // Reached only when both the main file and the backup failed to load; a
                // configuration loaded from the backup is returned without being copied back.
                var dialogResult = MessageBox.Show(
                    Resources.ConfigurationLoadError,
                    "Error",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Error);

                if(dialogResult == DialogResult.Yes)
                {
                    configuration = new Configuration();
                }
                else
                {
                    // Choosing No ends the process with exit code 1, so nothing after this call
                    // runs.
                    Environment.Exit(1);
                }
            }
            
            return configuration;
        }

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        public void SaveConfiguration(Configuration configuration)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(configurationFile));
                configurationService.SaveConfigurationToXML(configurationFile, configuration);
                // Permissions are reapplied on every save, unlike SaveParameters.
                FileSystemPermissionService.SetFullControlForLocalUserGroup(configurationFile);
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Save Configuration Failed", ex);
                Log.Error("Failed to save configuration to file: {0}\n{1}.", configurationFile, ex);

                // Try again
                configurationService.SaveConfigurationToXML(configurationFile, configuration);
                // The caller still gets the exception; if the second save also fails, its
                // exception is the one that propagates instead.
                throw;
            }
        }

        #endregion

        #region Private Methods

        private bool LoadConfiguration(string file, out Configuration configuration)
        {
            try
            {
                configuration = configurationService.LoadConfigurationFromXML(file);
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Load Configuration Failed", ex);

                Log.Error("Failed to load configuration from file: {0}\n{1}.", file, ex);
                // On any failure the out value is null and false is returned, so callers must
                // check the result before using it.
                configuration = null;
                return false;
            }
            return true;
        }
        #endregion
    }
}
