namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    /// <summary>
    /// Interface for SignalR communication with clients.
    /// </summary>
    public interface ISignalRServer
    {
        /// <summary>
        /// Start and Stop should be called in pairs.
        /// </summary>
        void Start();
        void Stop();
    }
}
