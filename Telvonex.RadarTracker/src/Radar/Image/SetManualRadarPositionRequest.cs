/*
 * Request for setManualRadarPosition. It is the base envelope with that method name, plus params
 * holding one image point.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class SetManualRadarPositionRequest : BaseRequest
    {
        public SetManualRadarPositionRequest(NormalizedPoint point) : base("setManualRadarPosition")
        {
            Params = new SetManualRadarPositionRequestParams(point);
        }

        [JsonProperty("params")]
        public SetManualRadarPositionRequestParams Params { get; set; }
    }
}
