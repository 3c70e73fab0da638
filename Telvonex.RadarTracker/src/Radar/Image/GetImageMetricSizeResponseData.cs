/*
 * Inner "data" object of the metric size reply, with its number read as a double.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class GetImageMetricSizeResponseData
    {
        [JsonProperty("value")]
        public double Value { get; set; }
    }
}
