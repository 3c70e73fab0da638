/*
 * Mirrors the client object's two calls: telemetry data and status changes.
 */
namespace Telvonex.RadarTracker.Service.Communication {
    public interface IRemoteClientObserver {
        void SendTelemetryData(TelemetryEventArgs teleArgs);
        void SendStatusInfo(StateChangedArgs status);
    }
}
