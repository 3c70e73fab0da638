/*
 * Bridges the service and its remote clients in both directions. RegisterListener opens the
 * receiver and attaches this instance to RemoteServerCache, and client requests then arrive as
 * IRemoteServerObserver calls. SetListenerId connects back to a client and stores the returned
 * proxy, while refresh, value and filter requests become events for the service. Outgoing
 * telemetry and status go to every stored proxy under one lock, and a client whose call throws
 * RemotingException is dropped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;


namespace Telvonex.RadarTracker.Communication
{
    public class ServiceCommunication : IServiceCommunication, IRemoteServerObserver
    {
        private ServerConnection serviceConnection = new ServerConnection();
        /// <summary>
        /// Keyed by the listener id string a client registered with; every read and write holds
        /// dictionaryLock.
        /// </summary>
        private Dictionary<string, RemoteClientObject> remoteClientObjectDictionary =
            new Dictionary<string, RemoteClientObject>();
        private Object dictionaryLock = new Object();
        private ClientConnection client = new ClientConnection();

        /// <summary>
        /// Guid.Empty until a client sets a filter; this class only stores and reports it, leaving
        /// any filtering to OnTelemetryFilterChanged handlers.
        /// </summary>
        private Guid telemetryControlGroupIdFilter = Guid.Empty;

        public event RefreshGroupHandler OnRefreshGroup;
        public event TelemetryFilterChangedHandler OnTelemetryFilterChanged;
        public event RefreshStatesHandler OnRefreshStates;
        public event SetValueHandler OnSetValue;

        public void RegisterListener()
        {
            // UnRegisterListener passes the same ServiceControl.ConnectionName to remove this
            // receiver.
            serviceConnection.CreateReceiver(ServiceControl.ConnectionName);
            RemoteServerCache.Attach(this);
        }

        public void UnRegisterListener()
        {
            serviceConnection.RemoveReceiver(ServiceControl.ConnectionName);
        }

        public void SendTelemetryData(TelemetryArgs teleArgs)
        {
            lock (dictionaryLock)
            {
                string keyRemoveItem = null;
                foreach (KeyValuePair<string, RemoteClientObject> item in remoteClientObjectDictionary)
                {
                    RemoteClientObject remoteClientObject = item.Value;
                    try
                    {
                        // Null proxies are skipped rather than removed.
                        if (remoteClientObject != null)
                        {
                            remoteClientObject.SendTelemetryData(teleArgs);
                        }
                    }
                    catch (RemotingException)
                    {
                        Log.Debug("RemotingException, client shutdown. Stop sending data");
                        // Only one key is remembered per send, that of the last client that
                        // failed. If several fail together, the others are pruned on later sends
                        // when they throw again.
                        keyRemoveItem = item.Key;
                    }
                }
                // Removal waits until the loop ends, because changing a Dictionary during
                // enumeration throws InvalidOperationException.
                if (!string.IsNullOrEmpty(keyRemoveItem))
                {
                    remoteClientObjectDictionary.Remove(keyRemoveItem);
                }
            }
        }

        /// <summary>
        /// Same fan-out and pruning as SendTelemetryData, carrying a state change instead.
        /// </summary>
        public void SendStatusInfo(StateChangedArgs status)
        {
            lock (dictionaryLock)
            {
                string keyRemoveItem = null;
                foreach (KeyValuePair<string, RemoteClientObject> item in remoteClientObjectDictionary)
                {
                    RemoteClientObject remoteClientObject = item.Value;
                    try
                    {
                        if (remoteClientObject != null)
                        {
                            remoteClientObject.SendStatusInfo(status);
                        }
                    }
                    catch (RemotingException)
                    {
                        Log.Debug("RemotingException, client shutdown. Stop sending data");
                        keyRemoveItem = item.Key;
                    }
                }
                if (!string.IsNullOrEmpty(keyRemoveItem))
                {
                    remoteClientObjectDictionary.Remove(keyRemoveItem);
                }
            }
        }

        public void SetListenerId(string listenerIdGuid)
        {
            lock (dictionaryLock)
            {
                // A repeated id is ignored, so Connect runs once per client and the first proxy is
                // kept.
                if (!remoteClientObjectDictionary.ContainsKey(listenerIdGuid))
                {
                    remoteClientObjectDictionary.Add(listenerIdGuid, client.Connect(listenerIdGuid));
                }
            }
        }

        public void RefreshControlGroup(Guid id)
        {
            // An event with no subscribers is null, so each raise is guarded. Handlers run
            // synchronously on the calling thread, outside dictionaryLock.
            if (OnRefreshGroup != null)
            {
                OnRefreshGroup(this, id);
            }
        }

        public void RefreshStates()
        {
            if (OnRefreshStates != null)
            {
                OnRefreshStates();
            }
        }

        public void SetValue(string id, ServerValue value)
        {
            if (OnSetValue != null)
            {
                OnSetValue(this, new SetValueHandlerArgs(id, value));
            }
        }

        public void SetTelemetryControlGroupIdFilter(Guid id)
        {
            // Stored before the event is raised, so a handler calling
            // GetTelemetryControlGroupIdFilter already sees the new id.
            telemetryControlGroupIdFilter = id;
            if (OnTelemetryFilterChanged != null)
            {
                OnTelemetryFilterChanged(this, id);
            }
        }

        public void RemoveClient(string listenerIdGuid)
        {
            lock (dictionaryLock)
            {
                // Removing an unknown id does nothing.
                remoteClientObjectDictionary.Remove(listenerIdGuid);
            }
        }

        public Guid GetTelemetryControlGroupIdFilter()
        {
            return telemetryControlGroupIdFilter;
        }
    }
}
