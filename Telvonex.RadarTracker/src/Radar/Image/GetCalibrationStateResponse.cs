/*
 * Reply to getCalibrationState. Its state is read from data.value once the error check passes.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class GetCalibrationStateResponse : BaseResponse
    {
        [JsonProperty("data")]
        public GetCalibrationStateResponseData Data { get; set; }
    }
}
