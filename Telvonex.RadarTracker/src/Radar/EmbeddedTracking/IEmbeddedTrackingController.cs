using Telvonex.RadarTracker.Network;

namespace Telvonex.RadarTracker.Radar.EmbeddedTracking
{
    /// <summary>
    /// Invokes JSON services in the radar.
    /// </summary>
    public interface IEmbeddedTrackingController
    {
        /// <summary>
        /// Queries the radar; the turn-off call below writes the new state.
        /// </summary>
        bool IsEmbeddedTrackingOn(Device device);

        void TurnOffEmbeddedTracking(Device device);
    }
}
