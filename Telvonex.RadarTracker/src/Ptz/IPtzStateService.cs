using System.Diagnostics.CodeAnalysis;
using Telvonex.RadarTracker.MetadataFormat.Ptz;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Ptz
{
    /// <summary>
    /// Cache the latest PTZ state from the camera
    /// </summary>
    public interface IPtzStateService
    {
        /// <summary>
        /// Both methods return a PtzState, so callers should keep the returned value.
        /// </summary>
        PtzState UpdatePtzState(PtzState oldPtzState, PtzMessage newPtzMessage);
        PtzState UpdateFieldOfView(PtzState ptzState, PtzInfo ptzInfo);
    }
}
