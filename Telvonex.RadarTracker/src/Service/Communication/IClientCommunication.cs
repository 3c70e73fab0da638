/*
 * Client side of the service link: it raises events when tracking data, states or connection state
 * change, and asks the service to refresh or set values. Dispose releases it.
 */
using System;

namespace Telvonex.RadarTracker.Service.Communication
{
    public interface IClientCommunication : IDisposable
    {
        event EventHandler<TrackingDataEventArgs> OnTrackingDataChanged;

        event EventHandler<StateChangedEventArgs> OnStateChanged;

        event EventHandler<Communication.ConnectionStateEventArgs> OnConnectionStateChanged;

        void RefreshControlGroup(Guid id);

        void RefreshStates();

        void SetValue(string id, Target value);
    }
}
