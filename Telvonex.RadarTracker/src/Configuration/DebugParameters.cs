using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{

    /// <summary>
    /// Debug settings
    /// </summary>
    [XmlType("DebugParameters")]
    public class DebugParameters
    {
        /// <summary>
        /// If true, tracking service will not send PTZ commands to camera. Video-> Tracking -> metadata will still be analyzed
        /// </summary>
        [XmlElement("DisablePtzControl")]
        public bool DisablePtzControl { get; set; }

        /// <summary>
        /// Allow debug logging. 
        /// </summary>
        /// <remarks>
        /// Warning: Logfiles grow with max. 1 MB/minute.
        /// </remarks>
        [XmlElement("EnableDebugLogging")]
        public bool EnableDebugLogging { get; set; }
    }
}
