using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    /// <summary>
    /// Data is kept as a raw token because its shape depends on Type.
    /// </summary>
    [JsonObject("Filter")]
    public class AnalyticsFilter
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        [JsonProperty("type")] public string Type { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [JsonProperty("data")] public JToken Data { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this filter is active.
        /// </summary>
        [JsonProperty("active")] public bool Active { get; set; }
    }
}
