using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.Configuration
{
    /// <summary>
    /// Persists application settings and the control group configuration as XML files.
    /// </summary>
    public interface ITrackerConfigurationService
    {
        /// <summary>
        /// Read application settings from file system 
        /// </summary>
        /// <param name="file">Path to settings file</param>
        void LoadParametersFromXml(string file);

        /// <summary>
        /// Saves the application settings to the file system.
        /// </summary>
        /// <param name="file">Path the settings file</param>
        void SaveParametersToXml(string file);

        /// <summary>
        /// Loads camera mapping configuration from file system
        /// </summary>
        /// <param name="file">Path to configuration file</param>
        /// <returns></returns>
        TrackerConfiguration LoadConfigurationFromXml(string file);

        /// <summary>
        /// Save camera mapping configuration to file system
        /// </summary>
        /// <param name="file">Path to configuration file</param>
        /// <param name="configuration"></param>
        void SaveConfigurationToXml(string file, TrackerConfiguration configuration);

        /// <summary>
        /// Verify incoming configuration data properly formatted
        /// </summary>
        /// <param name="controlGroup"></param>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Legacy Code")]
        bool IsControlGroupConfigured(ControlGroup controlGroup);
    }
}
