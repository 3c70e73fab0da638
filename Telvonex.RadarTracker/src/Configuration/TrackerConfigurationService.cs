using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Configuration
{
    public class TrackerConfigurationService : ITrackerConfigurationService
    {
        /// <summary>
        /// Loads the application parameters from the filesystem.
        /// </summary>
        public void LoadParametersFromXml(string file)
        {
            // Reads settings.xml into the shared UserSettings.Parameters, replacing the previous
            // instance.
            var serializer = new XmlSerializer(typeof(Parameters));
            using (TextReader reader = new StreamReader(file))
            {
                UserSettings.Parameters = (Parameters) serializer.Deserialize(reader);
                // Loaded tracking values are discarded here and reset to defaults on every load.
                UserSettings.Parameters.TrackingParameters = new TrackingParameters();
            }
        }

        /// <summary>
        /// Saves the application parameters to the filesystem.
        /// </summary>
        public void SaveParametersToXml(string file)
        {
            var serializer = new XmlSerializer(typeof(Parameters));
            // StreamWriter creates or overwrites the file. The directory must already exist.
            using (TextWriter writer = new StreamWriter(file))
            {
                serializer.Serialize(writer, UserSettings.Parameters);
            }
        }

        /// <summary>
        /// Reads the Tracking configuration from the file system.
        /// </summary>
        /// <param name="file">Path to the configuration file.</param>
        public TrackerConfiguration LoadConfigurationFromXml(string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TrackerConfiguration));
            using (TextReader reader = new StreamReader(file))
            {
                // Throws InvalidOperationException for malformed XML and FileNotFoundException for
                // a missing file.
                return serializer.Deserialize(reader) as TrackerConfiguration;
            }
        }

        /// <summary>
        /// Saves the configuration to the file system.
        /// </summary>
        /// <param name="file">The path to the configuration file</param>
        /// <param name="configuration">The configuration file to be saved.</param>
        public void SaveConfigurationToXml(string file, TrackerConfiguration configuration)
        {
            ValidateConfiguration(configuration);
            XmlSerializer serializer = new XmlSerializer(typeof(TrackerConfiguration));
            // A failure during serialization can leave the file truncated, because it is opened
            // for overwrite first.
            using (TextWriter writer = new StreamWriter(file))
            {
                serializer.Serialize(writer, configuration);
            }
        }

        /// <summary>
        /// Determines if a control group is properly configured.
        /// </summary>
        /// <param name="controlGroup">The control group to check</param>
        /// <returns>True if the control group is configured</returns>
        public bool IsControlGroupConfigured(ControlGroup controlGroup)
        {
            // Unlike the extension methods, this throws if RadarList or CameraList is null.
            var radar = controlGroup.RadarList.FirstOrDefault();
            if (radar == null)
                return false;

            if (!radar.IsConfigured)
                return false;

            // Needs at least one configured camera in addition to the first radar being
            // configured.
            return controlGroup.CameraList.Any(unit => unit.IsConfigured);
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local", Justification = "Method should be implemented.")]
        private static void ValidateConfiguration(TrackerConfiguration configuration)
        {
        }
    }
}
