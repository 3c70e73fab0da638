using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    /// <summary>
    /// Channels and Profiles stay null when the reply omits them, so readers must check for null.
    /// </summary>
    [XmlRoot("Data")]
    public class AnalyticsData
    {
        /// <summary>
        /// Gets or sets the channels.
        /// </summary>
        [JsonProperty("channels")] public IEnumerable<AnalyticsChannel> Channels { get; set; }

        /// <summary>
        /// Gets or sets the profiles.
        /// </summary>
        [JsonProperty("profiles")] public IEnumerable<AnalyticsProfile> Profiles { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether if this configuration is configuration status.
        /// </summary>
        [JsonProperty("configurationStatus")] public int ConfigurationStatus { get; set; }
    }
}
