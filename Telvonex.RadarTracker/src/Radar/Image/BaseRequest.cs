/*
 * Common JSON envelope for posts to the radar image endpoint; subclasses pass the method name and
 * add their own fields.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class BaseRequest
    {
        public BaseRequest(string method)
        {
            Method = method;
            // Every request carries version "1.0" and an empty context, so new
            // BaseRequest("getImageMetricSize") serializes to apiVersion "1.0", context "" and
            // method "getImageMetricSize".
            ApiVersion = "1.0";
            Context = string.Empty;
        }

        [JsonProperty("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty("context")]
        public string Context { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }
    }
}
