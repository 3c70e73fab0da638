/*
 * Tray app side, mirroring the service client. It sends group updates, set-value and refresh
 * requests to the hub and attaches handlers for tracking data and state changes. Both sides take
 * their names from the same constants, so each send here reaches the matching handler in the
 * service client through the hub's broadcast.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNet.SignalR.Client;

    internal sealed class SignalRClientForTrayApp : SignalRClientBase
    {
        public void SendToServerGroupUpdateEventArgs(GroupUpdateEventArgs message)
        {
            ExecuteMethod(
                SendToServerGroupUpdateEventArgsMethod,
                async () => { await HubProxy.Invoke(SendToServerGroupUpdateEventArgsMethod, message).ConfigureAwait(false); });
        }

        public void SendToServerSetValueEventArgs(SetValueHandlerEventArgs message)
        {
            ExecuteMethod(
                SendToServerSetValueEventArgsMethod,
                async () => { await HubProxy.Invoke(SendToServerSetValueEventArgsMethod, message).ConfigureAwait(false); });
        }

        public void SendToServerRefreshState()
        {
            // Invoked with no arguments, matching the parameterless handler the service attaches.
            ExecuteMethod(
                SendToServerRefreshStateMethod,
                async () => { await HubProxy.Invoke(SendToServerRefreshStateMethod).ConfigureAwait(false); });
        }

        public void ReceiveTrackingDataEvents(Action<TrackingDataEventArgs> action)
        {
            On(SendToClientTrackingDataEventsMethod, action);
        }

        public void ReceiveStateChangedEvents(Action<StateChangedEventArgs> action)
        {
            On(SendToClientStateChangedEventsMethod, action);
        }
    }
}
