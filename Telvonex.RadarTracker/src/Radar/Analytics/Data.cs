/*
 * JSON model grouping radar channels, analytics profiles and an integer configuration status,
 * bound through Newtonsoft JsonProperty names.
 */
using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class Data
    {
        [JsonProperty("channels")]
        public Channel[] Channels { get; set; }

        [JsonProperty("profiles")]
        public Profile[] Profiles { get; set; }

        [JsonProperty("configurationStatus")]
        public int ConfigurationStatus { get; set; }
    }
}
