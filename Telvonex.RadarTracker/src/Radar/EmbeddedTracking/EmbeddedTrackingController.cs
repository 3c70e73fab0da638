using Telvonex.RadarTracker.Network;
using Newtonsoft.Json;
using System.Text;

namespace Telvonex.RadarTracker.Radar.EmbeddedTracking
{
    /// <summary>
    /// Reads or switches off the radar's built-in autotracking through a JSON CGI call.
    /// </summary>
    public class EmbeddedTrackingController : IEmbeddedTrackingController
    {
        private readonly IRestApi restApi = new DeviceService();

        /// <summary> Checks the current state of the embedded tracking. </summary>
        /// <param name="device">The device.</param>
        /// <returns>True if embedded tracking is on, false otherwise.</returns>
        public bool IsEmbeddedTrackingOn(Device device) => SendRequest(device, Verb.Get).Data.IsOn;

        /// <summary> Turns OFF the embedded tracking. </summary>
        /// <param name="device">The device.</param>
        public void TurnOffEmbeddedTracking(Device device) => SendRequest(device, Verb.Set);

        /// <summary> Sends a request for getting or setting the state for embedded tracking. </summary>
        /// <param name="device">The device.</param>
        /// <param name="verb">Specifies if the request is a get or a set.</param>
        private EmbeddedTrackingResponse SendRequest(Device device, Verb verb)
        {
            var embeddedTrackingRequest = new EmbeddedTrackingRequest(verb);
            var byteContent = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(embeddedTrackingRequest));

            const string relativeUrl = "telvonex-cgi/radar-autotracking.cgi";
            string responseString = restApi.CallPostMethod(device, relativeUrl, byteContent);
            var response = JsonConvert.DeserializeObject<EmbeddedTrackingResponse>(responseString);
            // The error text names turning off even when the failing request was a Get.
            response.ThrowOnError();

            return response;
        }
    }
}
