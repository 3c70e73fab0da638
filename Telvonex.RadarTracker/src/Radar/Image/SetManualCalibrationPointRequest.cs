/*
 * Request for setManualCalibrationPoint. It is the base envelope plus a params object, built once
 * in the constructor, that pairs an image point with a polar coordinate.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Telvonex.RadarTracker.Tracking;
    using Newtonsoft.Json;

    public class SetManualCalibrationPointRequest : BaseRequest
    {
        public SetManualCalibrationPointRequest(NormalizedPoint point, PolarCoordinate coordinate)
            : base("setManualCalibrationPoint")
        {
            Params = new SetManualCalibrationPointRequestParams(point, coordinate);
        }

        [JsonProperty("params")]
        public SetManualCalibrationPointRequestParams Params { get; set; }
    }
}
