/*
 * Server-side contract for registering a listener id, refreshing states or a control group,
 * setting values, and reading or writing the telemetry group filter.
 */
namespace Telvonex.RadarTracker.Service.Communication {
    using System;
    public interface IRemoteServerObserver {
        void SetListenerId(string listenerIdGuid);
        void RefreshStates();
        void RefreshControlGroup(Guid id);
        void SetValue(string id, ServerValue value);
        void SetTelemetryControlGroupIdFilter(Guid id);
        Guid GetTelemetryControlGroupIdFilter();
        void RemoveClient(string listenerIdGuid);
    }
}
