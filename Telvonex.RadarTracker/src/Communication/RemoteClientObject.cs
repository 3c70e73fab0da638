/*
 * Forwards each remote call to the shared RemoteClientCache instance. Deriving from
 * MarshalByRefObject lets remoting callers invoke it by reference across application domains.
 */
using System;
using Telvonex.RadarTracker.Service;

namespace Telvonex.RadarTracker.Communication
{
    public class RemoteClientObject : MarshalByRefObject, IRemoteClientObject
    {
        public void SendTelemetryData(Service.TelemetryArgs telemetry)
        {
            RemoteClientCache.GetInstance().SendTelemetryData(telemetry);
        }

        public void SendStatusInfo(Service.StateChangedArgs status)
        {
            RemoteClientCache.GetInstance().SendStatusInfo(status);
        }
    }
}
