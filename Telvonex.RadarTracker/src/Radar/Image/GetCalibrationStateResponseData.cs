/*
 * Holds the "value" field of the calibration state reply, read as a CalibrationState.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class GetCalibrationStateResponseData
    {
        [JsonProperty("value")]
        public CalibrationState Value { get; set; }
    }
}
