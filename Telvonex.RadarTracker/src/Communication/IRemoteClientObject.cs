/*
 * Declares the two pushes a remote client object accepts: telemetry batches and state changes,
 * each carried in a serializable argument object.
 */
using Telvonex.RadarTracker.Service;

namespace Telvonex.RadarTracker.Communication
{
    /// <summary>
    /// This is the RemoteClientObject communication interface.
    /// Communication is made to the application through this.
    /// </summary>
    public interface IRemoteClientObject
    {
        void SendTelemetryData(TelemetryArgs telemetry);
        void SendStatusInfo(StateChangedArgs status);
    }
}
