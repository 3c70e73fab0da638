/*
 * Declares the same telemetry and status pushes for observers that receive client-side updates.
 */
using Telvonex.RadarTracker.Service;

namespace Telvonex.RadarTracker.Communication
{
    /// <summary>
    /// This is the Observer interface
    /// </summary>
    public interface IRemoteClientObserver
    {
        void SendTelemetryData(TelemetryArgs teleArgs);
        void SendStatusInfo(StateChangedArgs status);
    }
}
