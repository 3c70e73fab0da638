using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{
    /// <summary>
    /// Root node for tracking settings.
    /// </summary>
    [XmlRoot("Configuration")]
    public class TrackerConfiguration
    {
        /// <summary>
        /// Written to the root "version" attribute of every newly created configuration.
        /// </summary>
        private const int ConfigurationVersion = 1;

        /// <summary>
        /// Version number of the configuration file.
        /// </summary>
        [XmlAttribute("version")]
        public int Version { get; set; } = ConfigurationVersion;

        /// <summary>
        /// A list of available control groups.
        /// </summary>
        [XmlArrayItem("ControlGroup")]
        public List<ControlGroup> ControlGroups { get; set; } = new List<ControlGroup>();
    }
}
