using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class Trigger
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        [JsonProperty("type")] public string Type { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [JsonProperty("data")] public JToken Data { get; set; }
    }
}
