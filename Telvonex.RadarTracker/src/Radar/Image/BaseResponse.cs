/*
 * Common fields of every radar image reply. A non-null "error" object turns into a
 * RadarImageException only when ThrowOnError is called after deserializing.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class BaseResponse
    {
        [JsonProperty("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("error")]
        public ResponseError Error { get; set; }

        public void ThrowOnError()
        {
            // A missing or null "error" field counts as success.
            if (Error != null)
            {
                throw new RadarImageException(Error);
            }
        }
    }
}
