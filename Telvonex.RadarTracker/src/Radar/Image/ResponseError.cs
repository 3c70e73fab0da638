/*
 * Error object of a device reply, with a numeric "errorCode" and text "errorMsg"; both appear in
 * RadarImageException's message.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class ResponseError
    {
        [JsonProperty("errorCode")]
        public int Code { get; set; }

        [JsonProperty("errorMsg")]
        public string Message { get; set; }
    }
}
