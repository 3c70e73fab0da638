using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    /// <summary>
    /// Uid becomes the Id of the include and crossline areas built from this profile.
    /// </summary>
    [JsonObject("Profile")]
    public class AnalyticsProfile
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [JsonProperty("name")] public string Name { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        [JsonProperty("uid")] public int Uid { get; set; }

        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        [JsonProperty("channel")] public int Channel { get; set; }

        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        [JsonProperty("filters")] public IEnumerable<AnalyticsFilter> Filters { get; set; }

        /// <summary>
        /// Gets or sets the triggers.
        /// </summary>
        [JsonProperty("triggers")] public IEnumerable<Trigger> Triggers { get; set; }
    }
}
