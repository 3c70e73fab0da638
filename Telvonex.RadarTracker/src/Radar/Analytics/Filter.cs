/*
 * JSON model of a profile filter; Data stays a raw JToken, so its contents are not bound to any
 * class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class Filter
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("data")]
        public JToken Data { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }
    }
}
