/*
 * JSON model of an analytics profile: a name, an integer uid, an integer channel, and arrays of
 * filters and triggers, all mapped by Newtonsoft JsonProperty.
 */
using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class Profile
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("uid")]
        public int Uid { get; set; }

        [JsonProperty("channel")]
        public int Channel { get; set; }

        [JsonProperty("filters")]
        public Filter[] Filters { get; set; }

        [JsonProperty("triggers")]
        public Trigger[] Triggers { get; set; }
    }
}
