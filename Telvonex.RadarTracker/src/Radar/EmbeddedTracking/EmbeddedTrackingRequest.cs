/*
 * Builds the JSON body for a request that gets or sets whether tracking is enabled.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.RadarTracker.Radar.EmbeddedTracking
{
    public class EmbeddedTrackingRequest
    {
        [JsonProperty("apiVersion")]
        public string ApiVersion { get; set; } = "1.0";

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("context")]
        public string Context { get; set; } = string.Empty;

        [JsonProperty("params")]
        public EmbeddedTrackingState Params { get; set; } = new EmbeddedTrackingState(false);

        /// <summary>
        /// Get yields method "getTrackingEnabled" and Set yields "setTrackingEnabled"; any other
        /// Verb value throws. Params defaults to value false, so a set request built here turns
        /// tracking off unless Params is replaced.
        /// </summary>
        public EmbeddedTrackingRequest(Verb verb)
        {
            string httpVerb;
            switch (verb)
            {
                case Verb.Get:
                    httpVerb = "get";
                    break;
                case Verb.Set:
                    httpVerb = "set";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(verb), verb, null);
            }

            Method = httpVerb + "TrackingEnabled";
        }
    }
}
