/*
 * Reply to getImageMetricSize. RadarImageService returns data.value once ThrowOnError passes.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class GetImageMetricSizeResponse : BaseResponse
    {
        [JsonProperty("data")]
        public GetImageMetricSizeResponseData Data { get; set; }
    }
}
