/*
 * Carries a single string read from and written to the JSON "type" field.
 */
using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class TypeValue
    {
        [JsonProperty("type")] public string Type { get; set; }
    }
}
