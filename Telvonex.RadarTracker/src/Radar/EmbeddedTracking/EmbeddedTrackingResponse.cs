/*
 * Deserialized reply that holds either the tracking state or an error. ThrowOnError turns a
 * non-null error into an Exception carrying its message and code.
 */
using Telvonex.RadarTracker.Radar.Image;
using Newtonsoft.Json;
using System;

namespace Telvonex.RadarTracker.Radar.EmbeddedTracking
{
    public class EmbeddedTrackingResponse
    {
        [JsonProperty("data")]
        public EmbeddedTrackingState Data { get; set; }

        [JsonProperty("error")]
        public ResponseError Error { get; set; }

        public void ThrowOnError()
        {
            if (Error != null)
            {
                throw new Exception($"Embedded autotracking could not be turned off: {Error.Message}. Error code: {Error.Code}");
            }
        }
    }
}
