/*
 * Holds the tracking on/off flag, exchanged as the JSON field "value".
 */
using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Radar.EmbeddedTracking
{
    public class EmbeddedTrackingState
    {
        public EmbeddedTrackingState(bool isOn)
        {
            IsOn = isOn;
        }

        [JsonProperty("value")]
        public bool IsOn { get; set; }
    }
}
