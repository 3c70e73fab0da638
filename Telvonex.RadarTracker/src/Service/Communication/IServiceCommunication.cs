/*
 * Service side of the link: it raises events when a refresh of a group or of states, or a new
 * value, is requested, and sends tracking data and status out. RegisterListener and
 * UnRegisterListener start and stop listening.
 */
using System;

namespace Telvonex.RadarTracker.Service.Communication
{
    public interface IServiceCommunication
    {
        event EventHandler<GroupUpdateEventArgs> OnRefreshGroup;

        event EventHandler OnRefreshStates;

        event EventHandler<SetValueHandlerEventArgs> OnSetValue;

        void RegisterListener();

        void UnRegisterListener();

        void SendTrackingData(TrackingDataEventArgs trackingDataEventArgs);

        void SendStatusInfo(StateChangedEventArgs status);
    }
}
