using System;
using System.Reflection;
using System.Text;
using Telvonex.RadarTracker.Tracking;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{
    /// <summary>
    /// Convenience namespace to fetch data from the standard user settings.
    /// </summary>
    public static class UserSettings
    {
        /// <summary>
        /// Starts with defaults and is replaced wholesale by LoadParametersFromXml, so callers
        /// should not cache the instance.
        /// </summary>
        public static Parameters Parameters { get; set; } = new Parameters();
    }

    /// <summary>
    /// User defined parameters.
    /// </summary>
    public class Parameters
    {
        /// <summary>
        /// Directory where config files are stored
        /// </summary>
        public static readonly string ConfigurationDirectory =
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
            @"Telvonex Communications\TELVONEX Radar Tracking Service";

        /// <summary>
        /// File to user parameters.
        /// </summary>
        public static readonly string ParameterFile = ConfigurationDirectory + "\\settings.xml";

        /// <summary>
        /// Directory where diagnostics data is saved.
        /// </summary>
        public static readonly string DiagnosticsDirectory = ConfigurationDirectory + "\\Diagnostics";

        /// <summary>
        /// Directory where backup configuration files are saved.
        /// </summary>
        public static readonly string BackupsDirectory = ConfigurationDirectory + "\\Backups";

        /// <summary>
        /// Directory where map data is saved.
        /// </summary>
        public static readonly string MapsDirectory = ConfigurationDirectory + "\\Maps";

        /// <summary>
        /// XmlSerializer calls this before reading, so any element missing from settings.xml keeps
        /// the default set in Reload.
        /// </summary>
        public Parameters()
        {
            Reload();
        }
        
        /// <summary>
        /// Unique installation id. This is used when reporting anonymous usage data.
        /// </summary>
        [XmlElement("InstallationId")]
        public Guid InstallationId { get; set; }

        /// <summary>
        /// Path to the configuration file, as chosen under Configuration/Export
        /// </summary>
        [XmlElement("ConfigurationFile")]
        public string ConfigurationFile { get; set; }
        
        /// <summary>
        /// Allows the installation to send anonymous usage data, such as versions, counts, etc.
        /// This data will help product development.
        /// Don't include information not stated in <see cref="UsageTracker"/>
        /// </summary>
        [XmlElement("UsageDataCollectionEnabled")]
        public bool? UsageDataCollectionEnabled { get; set; }
        
        /// <summary>
        /// Allow devices using self signed certificates.
        /// </summary>
        [XmlElement("AllowUntrustedCertificates")]
        public bool AllowUntrustedCertificates { get; set; }

        /// <summary>
        /// Time to wait in seconds before moving to home position when nothing gets detected
        /// </summary>
        [XmlElement("ReturnToHomeTimeoutSeconds")]
        public double ReturnToHomeTimeoutSeconds { get; set; }

        /// <summary>
        /// Delay in milliseconds before object gets removed from map when move strategy 'wait'
        /// </summary>
        [XmlElement("GhostObjectTimeoutMs")]
        public double GhostObjectTimeoutMs { get; set; }

        /// <summary>
        /// Parameters for video profile to create
        /// </summary>
        [XmlElement("VideoParameters")]
        public VideoParameters VideoParameters { get; set; }

        /// <summary>
        /// Tracking configuration values
        /// </summary>
        [XmlElement("TrackingParameters")]
        public TrackingParameters TrackingParameters { get; set; }

        /// <summary>
        /// PID controller thresholds
        /// </summary>
        [XmlElement("PidControllerParameters")]
        public PidControllerParameters PidControllerParameters { get; set; }

        /// <summary>
        /// Debug Parameters
        /// </summary>
        [XmlElement("DebugParameters")]
        public DebugParameters DebugParameters { get; set; }
        
        /// <summary>
        /// Dumps the parameters to a string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            PrintProperties(this, stringBuilder);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Defaults for a fresh installation or for elements absent from the file.
        /// </summary>
        private void Reload()
        {
            // A new id on every construction, so a settings file without InstallationId produces a
            // different id on each load.
            InstallationId = Guid.NewGuid();
            // Defaults to config.xml in the shared application data folder.
            ConfigurationFile = ConfigurationDirectory + @"\config.xml";
            AllowUntrustedCertificates = false;
            // Example: 30 seconds with no detection before the camera returns home. A missing
            // ghost timeout falls back to 1000 ms.
            ReturnToHomeTimeoutSeconds = 30;
            GhostObjectTimeoutMs = 1000;
            TrackingParameters = new TrackingParameters();
            // Overrides the 720 height cap, while fps and compression keep -1, which means maximum
            // and automatic.
            VideoParameters = new VideoParameters {MaximumFrameHeight = 720};
            PidControllerParameters = new PidControllerParameters();
            DebugParameters = new DebugParameters();
        }

        /// <summary>
        /// Writes one tab-indented "Name = value" line per property, using invariant culture.
        /// </summary>
        private static void PrintProperties(object obj, StringBuilder stringBuilder)
        {
            Type objType = obj.GetType();

            foreach (PropertyInfo property in objType.GetProperties())
            {
                object propertyValue = property.GetValue(obj, null);

                // Properties whose type is declared in this assembly are expanded recursively, so
                // nested settings appear flattened without their parent's name.
                if (property.PropertyType.Assembly == objType.Assembly)
                {
                    PrintProperties(propertyValue, stringBuilder);
                }
                else
                {
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\t{0} = {1}\n", property.Name,
                        propertyValue);
                }
            }
        }
    }

    /// <summary>
    /// Parameters for the PID controller.
    /// </summary>
    [XmlType("PidControllerParameters")]
    public class PidControllerParameters
    {
        /// <summary>
        /// Maximum pan angle update, in degrees, that will trigger main PID controller for that object.
        /// </summary>
        [XmlElement("MaxUsePidDiffDeg")]
        public double MaxUsePidDiffDeg { get; set; } = 20;
    }

    /// <summary>
    /// Parameters for the Monitor Video Profile the Tracking Service will create.
    /// </summary>
    [XmlType("VideoParameters")]
    public class VideoParameters : IEquatable<VideoParameters>
    {
        /// <summary>
        /// Create a video profile with default values.
        /// </summary>
        /// <remarks>
        /// Target fps: -1 (max)
        /// Video Compression Level: -1 (auto)
        /// Max Frame Height: Int32.MaxValue
        /// </remarks>
        public VideoParameters()
        {
            // -1 means maximum frame rate and automatic compression. Int32.MaxValue leaves the
            // frame height uncapped.
            TargetFps = -1;
            VideoCompressionLevel = -1;
            MaximumFrameHeight = Int32.MaxValue;
        }

        /// <summary>
        /// Initializes a new video profile with the specified data.
        /// </summary>
        public VideoParameters(int targetFps, int videoCompressionLevel, int maximumFrameHeight)
        {
            TargetFps = targetFps;
            VideoCompressionLevel = videoCompressionLevel;
            MaximumFrameHeight = maximumFrameHeight;
        }

        /// <summary>
        /// Target frame rate per second
        /// </summary>
        [XmlElement("TargetFps")]
        public int TargetFps { get; set; }

        /// <summary>
        /// Compression level, 0-100
        /// </summary>
        [XmlElement("VideoCompressionLevel")]
        public int VideoCompressionLevel { get; set; }

        /// <summary>
        /// Select maximum frame height in video stream (1080/720 etc)
        /// </summary>
        [XmlElement("MaximumFrameHeight")]
        public int MaximumFrameHeight { get; set; }

        /// <summary>
        /// Performs an equality test between this <see cref="VideoParameters"/> instance and the given one.
        /// </summary>
        /// <param name="other">The <see cref="VideoParameters"/> instance to be compared with.</param>
        /// <returns>Whether this <see cref="VideoParameters"/> instance equals the given one.</returns>
        public bool Equals(VideoParameters other)
        {
            // With a null other, each comparison is against a null int?, so the result is false.
            return
                TargetFps.Equals(other?.TargetFps) &&
                VideoCompressionLevel.Equals(other?.VideoCompressionLevel) &&
                MaximumFrameHeight.Equals(other?.MaximumFrameHeight);
        }
    }
}
