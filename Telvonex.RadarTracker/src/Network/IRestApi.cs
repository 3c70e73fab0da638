using System.Threading;

namespace Telvonex.RadarTracker.Network
{
    /// <summary>
    /// A default CancellationToken never cancels, so callers that omit ct wait until the call
    /// completes or fails. contentType defaults to null.
    /// </summary>
    public interface IRestApi
    {
        /// <summary>
        /// Sends PUT/POST to the device using WCF endpoint.
        /// </summary>
        /// <param name="device">Device Model to connect with</param>
        /// <param name="path">path to resource being queried</param>
        /// <param name="postData">data being sent</param>
        /// <param name="ct">Cancellation Token</param>
        /// <param name="contentType">HTTP Content-type header</param>
        /// <returns></returns>
        string CallPostMethod(Device device, string path, byte[] postData, CancellationToken ct = default,
            string contentType = null);

        /// <summary>
        /// Sends GET to the device using WCF endpoint.
        /// </summary>
        /// <param name="device">Device Model to connect with</param>
        /// <param name="path">path to resource being queried</param>
        /// <param name="query">request data</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns></returns>
        string CallGetMethod(Device device, string path, string query, CancellationToken ct = default);
    }
}
