using System;
using Telvonex.RadarTracker.Service.Communication.SignalR;

namespace Telvonex.RadarTracker.Service.Communication
{
    /// <summary>
    /// Acts as server communication face for the Tray App.
    /// </summary>
    /// <seealso cref="Telvonex.RadarTracker.Service.Communication.IClientCommunication" />
    public sealed class ClientCommunication : IClientCommunication
    {
        /// <summary>
        /// The client is created with the facade and lives exactly as long as it does.
        /// </summary>
        private readonly SignalRClientForTrayApp signalRClient = new SignalRClientForTrayApp();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCommunication"/> class.
        /// </summary>
        public ClientCommunication()
        {
            // Subscribed before the start, so that a connection that opens at once is not missed.
            signalRClient.OnConnectionStateChanged += SignalR_OnConnectionStateChanged;

            // Start client
            signalRClient.Start();

            // Subscribe to EventArgs
            signalRClient.ReceiveTrackingDataEvents(ReceiveTrackingDataEvents);
            // The handlers are registered again for each new connection in
            // SignalR_OnConnectionStateChanged.
            signalRClient.ReceiveStateChangedEvents(ReceiveStateChangedEvents);
        }

        /// <summary>
        /// Occurs when tracking data has been received.
        /// </summary>
        public event EventHandler<TrackingDataEventArgs> OnTrackingDataChanged;

        /// <summary>
        /// Occurs when a control group state has changed.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> OnStateChanged;

        /// <summary>
        /// Occurs when [on connection state changed].
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> OnConnectionStateChanged;

        public void RefreshControlGroup(Guid id)
        {
            // Asks the server to push a fresh state for one group.
            signalRClient.SendToServerGroupUpdateEventArgs(new GroupUpdateEventArgs(id));
        }

        public void RefreshStates()
        {
            signalRClient.SendToServerRefreshState();
        }

        public void SetValue(string id, Target value)
        {
            // The Target carries its own life span to the server.
            signalRClient.SendToServerSetValueEventArgs(new SetValueHandlerEventArgs(id, value));
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer does nothing, so suppressing it only saves work.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shut down open SignalR connections.
        /// </summary>
        /// <param name="disposing">Indicates that Dispose is called explicitly</param>
        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // On the finalizer path the SignalR client may already be gone, so it is left
                // alone.
                return;
            }

            // Disconnect events
            signalRClient.OnConnectionStateChanged -= SignalR_OnConnectionStateChanged;

            // Dispose SignalR client
            signalRClient.Stop();
            // Stop comes before Dispose so the connection closes cleanly.
            signalRClient.Dispose();
        }

        private void SignalR_OnConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            // Handlers are registered again after a new connection so events keep arriving; a
            // proxy that has them already keeps one of each.
            if (e.ConnectionState == ConnectionStates.Connected)
            {
                // Subscribe to EventArgs
                signalRClient.ReceiveTrackingDataEvents(ReceiveTrackingDataEvents);
                signalRClient.ReceiveStateChangedEvents(ReceiveStateChangedEvents);
            }

            OnConnectionStateChanged?.Invoke(this, e);
        }

        private void ReceiveTrackingDataEvents(TrackingDataEventArgs trackingDataEventArgs)
        {
            if (trackingDataEventArgs == null)
            {
                // Null payloads are dropped so subscribers never see them.
                return;
            }

            OnTrackingDataChanged?.Invoke(this, trackingDataEventArgs);
        }

        private void ReceiveStateChangedEvents(StateChangedEventArgs stateChangedArgs)
        {
            if (stateChangedArgs == null)
            {
                return;
            }

            OnStateChanged?.Invoke(this, stateChangedArgs);
        }
    }
}
