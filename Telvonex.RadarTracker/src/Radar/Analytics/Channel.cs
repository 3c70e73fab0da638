/*
 * JSON model of a radar channel; JsonProperty maps the camelCase names active, id and rotation.
 */
using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class Channel
    {
        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("rotation")]
        public int Rotation { get; set; }
    }
}
