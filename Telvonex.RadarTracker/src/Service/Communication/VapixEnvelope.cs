namespace Telvonex.RadarTracker.Service.Communication
{
    /// <summary>
    /// Envelope for vapix 2.0 json responses
    /// </summary>
    public class VapixEnvelope<TData>
    {
        /// <summary>
        /// Gets or sets the API version.
        /// </summary>
        /// <value>
        /// The API version.
        /// </value>
        [Newtonsoft.Json.JsonProperty("apiVersion")]
        public string ApiVersion { get; set; }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>
        /// The method.
        /// </value>
        [Newtonsoft.Json.JsonProperty("method")]
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [Newtonsoft.Json.JsonProperty("data")]
        public TData Data { get; set; }
    }
}
