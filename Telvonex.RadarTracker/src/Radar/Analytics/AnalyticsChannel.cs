using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    /// <summary>
    /// Read from JSON; the XmlRoot name matters only if XML serialization is used.
    /// </summary>
    [XmlRoot("Channel")]
    public class AnalyticsChannel
    {
        /// <summary>
        /// Gets or sets a value indicating whether if this channel is active.
        /// </summary>
        [JsonProperty("active")] public bool Active { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        [JsonProperty("id")] public int Id { get; set; }

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        [JsonProperty("rotation")] public int Rotation { get; set; }
    }
}
