/*
 * Defines the service side of the channel. Its events are raised when clients ask for refreshes,
 * value changes or a new telemetry filter. Its methods start and stop listening and push telemetry
 * and status out to clients.
 */
using System;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;

namespace Telvonex.RadarTracker.Communication
{
    public delegate void RefreshGroupHandler(object sender, Guid guid);

    public delegate void TelemetryFilterChangedHandler(object sender, Guid guid);
    public delegate void RefreshStatesHandler();

    public interface IServiceCommunication
    {
        event TelemetryFilterChangedHandler OnTelemetryFilterChanged;
        event RefreshGroupHandler OnRefreshGroup;
        event RefreshStatesHandler OnRefreshStates;
        event SetValueHandler OnSetValue;

        void RegisterListener();
        void UnRegisterListener();
        void SendTelemetryData(TelemetryArgs teleArgs);
        void SendStatusInfo(StateChangedArgs status);
    }
}
