/*
 * Relay hub hosted in the service. Each method receives a call from one client and rebroadcasts it
 * under the same name to all connected clients, the caller included. SendToServer methods carry
 * tray app requests to the service client, and SendToClient methods carry the service's data to
 * the tray app.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using Microsoft.AspNet.SignalR;

    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Invoked by client")]
    public class RadarTrackerHub : Hub<IRadarTrackerHub>
    {
        public async Task SendToServerGroupUpdateEventArgsAsync(GroupUpdateEventArgs message)
        {
            await Clients.All.SendToServerGroupUpdateEventArgsAsync(message).ConfigureAwait(false);
        }

        public async Task SendToServerSetValueEventArgsAsync(SetValueHandlerEventArgs message)
        {
            await Clients.All.SendToServerSetValueEventArgsAsync(message).ConfigureAwait(false);
        }

        public async Task SendToServerRefreshStateAsync()
        {
            // Has no payload, so receivers attach with the parameterless On overload.
            await Clients.All.SendToServerRefreshStateAsync().ConfigureAwait(false);
        }

        public async Task SendToClientTrackingDataEventsAsync(TrackingDataEventArgs message)
        {
            await Clients.All.SendToClientTrackingDataEventsAsync(message).ConfigureAwait(false);
        }

        public async Task SendToClientStateChangedEventsAsync(StateChangedEventArgs message)
        {
            await Clients.All.SendToClientStateChangedEventsAsync(message).ConfigureAwait(false);
        }
    }
}
