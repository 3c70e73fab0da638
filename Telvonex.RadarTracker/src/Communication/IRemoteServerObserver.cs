/*
 * Lists the requests a server-side observer handles: adding and removing clients by listener id,
 * refreshing states or one control group, setting a value, and storing a telemetry filter.
 */
using System;
using Telvonex.RadarTracker.Service;

namespace Telvonex.RadarTracker.Communication
{
    /// <summary>
    /// This is the Observer interface
    /// </summary>
    public interface IRemoteServerObserver
    {
        void SetListenerId(string listenerIdGuid);
        void RefreshStates();
        void RefreshControlGroup(Guid id);
        void SetValue(string id, ServerValue value);
        void SetTelemetryControlGroupIdFilter(Guid id);
        Guid GetTelemetryControlGroupIdFilter();
        void RemoveClient(string listenerIdGuid);
    }
}
