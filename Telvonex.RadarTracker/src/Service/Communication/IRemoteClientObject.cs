/*
 * Contract for pushing telemetry data and state-change status to a client.
 */
namespace Telvonex.RadarTracker.Service.Communication {
    public interface IRemoteClientObject{
        void SendTelemetryData(TelemetryEventArgs telemetry);
        void SendStatusInfo(StateChangedArgs status);
    }
}
