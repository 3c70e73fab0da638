using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    /// <summary>
    /// Data is null when the device replies with an error object instead of data.
    /// </summary>
    public class GetConfigurationResponse
    {
        /// <summary>
        /// Gets or sets the API version.
        /// </summary>
        [JsonProperty("apiVersion")] public string ApiVersion { get; set; }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        [JsonProperty("method")] public string Method { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [JsonProperty("data")] public AnalyticsData Data { get; set; }
    }
}
