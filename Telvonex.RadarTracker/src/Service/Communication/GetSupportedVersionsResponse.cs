using System.Collections.Generic;
using Newtonsoft.Json;

namespace Telvonex.RadarTracker.Service.Communication
{
    /// <summary>
    /// Response of a request for the API versions a device supports
    /// </summary>
    public class GetSupportedVersionsResponse
    {
        /// <summary>
        /// Gets or sets the api versions. Indicating what vapix service versions the server supports.
        /// </summary>
        /// <value>
        /// The API versions.
        /// </value>
        [JsonProperty("apiVersions")]
        public IEnumerable<string> ApiVersions { get; set; }
    }
}
