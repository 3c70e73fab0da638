/*
 * Service control surface offering telemetry and state-change events, a telemetry control-group
 * filter, refresh commands and value setting; implementers must also be disposable.
 */
namespace Telvonex.RadarTracker.Service
{
    using System;

    public interface IServiceControl : IDisposable
    {
        event TelemetryHandler OnTelemetry;
        event StateChangedHandler OnStateChanged;
        Guid TelemetryControlGroupIdFilter { get; set; }
        void RefreshControlGroup(Guid id);
        void RefreshStates();
        void SetValue(string id, ServerValue value);
    }
}
