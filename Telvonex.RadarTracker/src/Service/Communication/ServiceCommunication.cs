/*
 * Service side of the local SignalR link. It sends tracking data and status to connected clients
 * and raises events when a client asks to set a value, update a group or refresh states.
 * RegisterListener starts the client. On every transition to Connected, it asks the client to
 * attach the three receive handlers, which the client does once per connection. Incoming calls
 * reach the public events only through the Receive methods, which drop null payloads.
 */
namespace Telvonex.RadarTracker.Service.Communication
{
    using System;
    using SignalR;

    public sealed class ServiceCommunication : IServiceCommunication, IDisposable
    {
        private readonly SignalRClientForService signalRClient = new SignalRClientForService();
        /// <summary>
        /// Starts at MinValue, so the first status is always sent.
        /// </summary>
        private DateTime lastStatusInfoSent = DateTime.MinValue;

        public event EventHandler<GroupUpdateEventArgs> OnRefreshGroup;

        public event EventHandler OnRefreshStates;

        public event EventHandler<SetValueHandlerEventArgs> OnSetValue;

        public void RegisterListener()
        {
            signalRClient.OnConnectionStateChanged += SignalR_OnConnectionStateChanged;
            // The handler is attached before Start so the first Connected transition is not
            // missed.
            signalRClient.Start();
        }

        public void UnRegisterListener()
        {
            signalRClient.Stop();
        }

        public void SendTrackingData(TrackingDataEventArgs trackingDataEventArgs)
        {
            signalRClient.SendToClientTrackingDataEvents(trackingDataEventArgs);
        }

        public void SendStatusInfo(StateChangedEventArgs status)
        {
            // For example, after a send at 10.0 s, an unchanged status at 11.5 s is dropped and
            // one at 12.1 s is sent. A changed status is sent at any time.
            if (!status.StateHasChanged && ((DateTime.UtcNow - lastStatusInfoSent).TotalSeconds < 2))
            {
                // Only send status info if state has changed or every two seconds.
                return;
            }

            // The time is recorded only when something is sent, so dropped calls do not move the
            // two-second window.
            lastStatusInfoSent = DateTime.UtcNow;
            signalRClient.SendToClientStateChangedEvents(status);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Stop runs before Dispose so the client detaches its connection event handlers first.
            signalRClient.Stop();
            signalRClient.Dispose();
        }

        /// <summary>
        /// Handlers belong to the proxy of one connection, and a closed connection is replaced by a
        /// new one, so they are attached each time a connection opens.
        /// </summary>
        private void SignalR_OnConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            if (e.ConnectionState == ConnectionStates.Connected)
            {
                signalRClient.ReceiveSetValueEventArgs(ReceiveSetValueHandlerArgs);
                signalRClient.ReceiveGroupUpdateEventArgs(ReceiveGroupUpdateEventArgs);
                signalRClient.ReceiveRefreshState(ReceiveRefreshStatesEvent);
            }
        }

        private void ReceiveSetValueHandlerArgs(SetValueHandlerEventArgs setValueHandler)
        {
            // A null payload from a client is dropped rather than raised.
            if (setValueHandler != null)
            {
                OnSetValue?.Invoke(this, setValueHandler);
            }
        }

        private void ReceiveGroupUpdateEventArgs(GroupUpdateEventArgs groupUpdateEvent)
        {
            if (groupUpdateEvent != null)
            {
                OnRefreshGroup?.Invoke(this, groupUpdateEvent);
            }
        }

        private void ReceiveRefreshStatesEvent()
        {
            OnRefreshStates?.Invoke(this, EventArgs.Empty);
        }
    }
}
