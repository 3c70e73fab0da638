/*
 * Remoting endpoint that derives from MarshalByRefObject, so remote callers reach it by reference;
 * each method forwards telemetry or status to the shared RemoteClientCache instance.
 */
using System;
using System.Runtime.Remoting;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class RemoteClientObject : MarshalByRefObject, IRemoteClientObject
    {
        public void SendTelemetryData(TelemetryEventArgs telemetry)
        {
            RemoteClientCache.GetInstance().SendTelemetryData(telemetry);
        }

        public void SendStatusInfo(StateChangedArgs status)
        {
            RemoteClientCache.GetInstance().SendStatusInfo(status);
        }
    }
}
