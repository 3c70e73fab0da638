/*
 * Service-side client that sends tracking data and state changes through the hub. It also attaches
 * handlers for the tray app's group update, set-value and refresh requests. ExecuteMethod queues
 * the sends, and On attaches each handler once per proxy.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNet.SignalR.Client;

    internal sealed class SignalRClientForService : SignalRClientBase
    {
        public void SendToClientTrackingDataEvents(TrackingDataEventArgs message)
        {
            // The method name is passed twice: once as the log label and once as the hub method to
            // invoke.
            ExecuteMethod(
                SendToClientTrackingDataEventsMethod,
                async () => { await HubProxy.Invoke(SendToClientTrackingDataEventsMethod, message).ConfigureAwait(false); });
        }

        public void SendToClientStateChangedEvents(StateChangedEventArgs message)
        {
            ExecuteMethod(
                SendToClientStateChangedEventsMethod,
                async () => { await HubProxy.Invoke(SendToClientStateChangedEventsMethod, message).ConfigureAwait(false); });
        }

        public void ReceiveGroupUpdateEventArgs(Action<GroupUpdateEventArgs> action)
        {
            On(SendToServerGroupUpdateEventArgsMethod, action);
        }

        public void ReceiveSetValueEventArgs(Action<SetValueHandlerEventArgs> action)
        {
            On(SendToServerSetValueEventArgsMethod, action);
        }

        public void ReceiveRefreshState(Action action)
        {
            On(SendToServerRefreshStateMethod, action);
        }
    }
}
