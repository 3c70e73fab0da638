/*
 * Delegate signatures for the state-change and telemetry events the service control exposes.
 */
namespace Telvonex.RadarTracker.Service
{
    public delegate void StateChangedHandler(object sender, StateChangedArgs e);
    public delegate void TelemetryHandler(object sender, TelemetryEventArgs e);
}
