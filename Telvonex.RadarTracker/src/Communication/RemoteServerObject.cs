/*
 * The object published as ServerListener: each remote call is passed on to RemoteServerCache. Only
 * RegisterRemoteReceiverCommunicationId creates the cache; the other calls use GetInstance and
 * throw a RemotingException until it has run, except RemoveClient, which then does nothing.
 */
using System;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Service;

namespace Telvonex.RadarTracker.Communication
{
    public class RemoteServerObject : MarshalByRefObject, IRemoteServerObject
    {
        public Guid TelemetryControlGroupIdFilter { get; set; }

        public void Init()
        {
            // Only logs; ServerConnection.Connect calls it as a first round trip.
            Log.Debug("Init");
        }

        public void RegisterRemoteReceiverCommunicationId(string idGuid)
        {
            // This call creates the cache, so it has to precede the other calls.
            RemoteServerCache.CreateInstance().RegisterRemoteReceiverCommunicationId(idGuid);
        }

        public void StatusListenerConnected()
        {
            RemoteServerCache.GetInstance().StatusListenerConnected();
        }

        public void SetTelemetryControlGroupIdFilter(Guid id)
        {
            Log.Debug("SetTelemetryControlGroupIdFilter");
            RemoteServerCache.GetInstance().SetTelemetryControlGroupIdFilter(id);
        }

        public Guid GetTelemetryControlGroupIdFilter()
        {
            Log.Debug("GetTelemetryControlGroupIdFilter");
            return RemoteServerCache.GetInstance().GetTelemetryControlGroupIdFilter();
        }

        public void RefreshControlGroup(Guid id)
        {
            RemoteServerCache.GetInstance().RefreshControlGroup(id);
        }

        public void RefreshStates()
        {
            Log.Debug("Refresh states");
            RemoteServerCache.GetInstance().RefreshStates();
        }

        public void SetValue(string id, ServerValue value)
        {
            RemoteServerCache.GetInstance().SetValue(id, value);
        }

        public void RemoveClient(string idGuid)
        {
            // A client removed before it registered gets no exception.
            if (RemoteServerCache.HasInstance())
            {
                RemoteServerCache.GetInstance().RemoveClient(idGuid);
            }
        }

    }
}
