/*
 * Splits hub messages by direction: group updates, set-value requests and state refreshes go to
 * the server, while tracking data and state changes go to clients, each returning a Task to await.
 */
using System.Threading.Tasks;

namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    public interface IRadarTrackerHub
    {
        Task SendToServerGroupUpdateEventArgsAsync(GroupUpdateEventArgs message);

        Task SendToServerSetValueEventArgsAsync(SetValueHandlerEventArgs message);

        Task SendToServerRefreshStateAsync();

        Task SendToClientTrackingDataEventsAsync(TrackingDataEventArgs message);

        Task SendToClientStateChangedEventsAsync(StateChangedEventArgs message);
    }
}
