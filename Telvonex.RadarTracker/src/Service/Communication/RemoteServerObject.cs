/*
 * Remoting object whose methods each pass the call on to RemoteServerCache.
 * RegisterRemoteReceiverCommunicationId creates the cache; the other calls use GetInstance, which
 * throws a RemotingException until then, apart from RemoveClient, which checks HasInstance and
 * does nothing instead. The filter calls go through the cache, not the
 * TelemetryControlGroupIdFilter property.
 */
using System;
using System.Runtime.Remoting;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class RemoteServerObject : MarshalByRefObject, IRemoteServerObject
    {
        public Guid TelemetryControlGroupIdFilter { get; set; }

        public void Init()
        {
            // Only logs; it gives a caller a cheap first round trip.
            LoggerRegistryConfig.Log.Debug("Init");
        }

        public void RegisterRemoteReceiverCommunicationId(string idGuid)
        {
            // The only call that creates the cache, so it must come before the others.
            RemoteServerCache.CreateInstance().RegisterRemoteReceiverCommunicationId(idGuid);
        }

        public void StatusListenerConnected()
        {
            RemoteServerCache.GetInstance().StatusListenerConnected();
        }

        public void SetTelemetryControlGroupIdFilter(Guid id)
        {
            LoggerRegistryConfig.Log.Debug("SetTelemetryControlGroupIdFilter");
            RemoteServerCache.GetInstance().SetTelemetryControlGroupIdFilter(id);
        }

        public Guid GetTelemetryControlGroupIdFilter()
        {
            LoggerRegistryConfig.Log.Debug("GetTelemetryControlGroupIdFilter");
            return RemoteServerCache.GetInstance().GetTelemetryControlGroupIdFilter();
        }

        public void RefreshControlGroup(Guid id)
        {
            RemoteServerCache.GetInstance().RefreshControlGroup(id);
        }

        public void RefreshStates()
        {
            LoggerRegistryConfig.Log.Debug("Refresh states");
            RemoteServerCache.GetInstance().RefreshStates();
        }

        public void SetValue(string id, ServerValue value)
        {
            RemoteServerCache.GetInstance().SetValue(id, value);
        }

        public void RemoveClient(string idGuid)
        {
            // A client removed before registering gets no exception.
            if (RemoteServerCache.HasInstance())
            {
                RemoteServerCache.GetInstance().RemoveClient(idGuid);
            }
        }
    }
}
