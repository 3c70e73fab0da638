/*
 * Client side of the remoting link to the service. The constructor connects, creates a callback
 * receiver under a fresh GUID, registers that id with the server and attaches to
 * RemoteClientCache. SendTelemetryData and SendStatusInfo then raise the OnTelemetry and
 * OnStateChanged events. Commands and the telemetry filter go straight to the remote object, and
 * Dispose detaches and unregisters the client id.
 */
using Telvonex.RadarTracker.Service.Communication;
using System;

namespace Telvonex.RadarTracker.Service
{
    public class ServiceControl : IServiceControl, IDisposable, IRemoteClientObserver
    {
        private TelemetryHandler explicitTelemetryEvent;
        private StateChangedHandler explicitStatusEvent;
        private readonly ServerConnection serverConnection = new ServerConnection();
        private readonly ClientConnection clientConnection = new ClientConnection();
        private RemoteServerObject remoteObject;
        private string clientId;

        public ServiceControl()
        {
            remoteObject = serverConnection.Connect(ConnectionName);

            // A new GUID per instance gives each client its own receiver and registration.
            clientId = Guid.NewGuid().ToString();
            // Create server receiver.
            clientConnection.CreateReceiver(clientId);

            // Pass client Id to server to be able to create a callback.
            remoteObject.RegisterRemoteReceiverCommunicationId(clientId);

            // Registers this observer in RemoteClientCache under the same id that was passed to
            // the server.
            RemoteClientCache.Attach(this, clientId);
        }

        public event TelemetryHandler OnTelemetry
        {
            add
            {
                LoggerRegistryConfig.Log.Debug("Adding OnTelemetry event");
                explicitTelemetryEvent += value;
            }
            remove
            {
                LoggerRegistryConfig.Log.Debug("Removing OnTelemetry event");
                explicitTelemetryEvent -= value;
            }
        }

        public event StateChangedHandler OnStateChanged
        {
            add
            {
                explicitStatusEvent += value;
                // Every added handler notifies the server, even when other handlers are already
                // subscribed; removing one sends nothing.
                remoteObject.StatusListenerConnected();
            }
            remove
            {
                explicitStatusEvent -= value;
            }
        }

        public static string ConnectionName { get { return "TELVONEXRadarService"; } }

        public Guid TelemetryControlGroupIdFilter
        {
            get
            {
                // The filter is not cached locally, so both the getter and the setter make a
                // remote call each time.
                return remoteObject.GetTelemetryControlGroupIdFilter();
            }
            set
            {
                remoteObject.SetTelemetryControlGroupIdFilter(value);
            }
        }

        public void RefreshControlGroup(Guid id)
        {
            remoteObject.RefreshControlGroup(id);
        }

        public void RefreshStates()
        {
            remoteObject.RefreshStates();
        }

        public void SetValue(string id, ServerValue value)
        {
            remoteObject.SetValue(id, value);
        }

        public void SendTelemetryData(TelemetryEventArgs teleArgs)
        {
            // With no subscribers, the data is dropped.
            if (explicitTelemetryEvent != null)
            {
                explicitTelemetryEvent(this, teleArgs);
            }
        }

        public void SendStatusInfo(StateChangedArgs status)
        {
            if (explicitStatusEvent != null)
            {
                explicitStatusEvent(this, status);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            LoggerRegistryConfig.Log.Info("Disposing service control");

            // The client detaches from the cache before the server is told, and this step happens
            // even if the server is unreachable.
            RemoteClientCache.DeAttach(clientId);

            try
            {
                remoteObject.RemoveClient(clientId);
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                // A RemotingException from the server call is swallowed, so Dispose still
                // completes.
                return;
            }
        }
    }
}
