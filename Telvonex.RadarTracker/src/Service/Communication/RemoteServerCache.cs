/*
 * Passes server calls to the one observer set by Attach. The instance is created only by
 * CreateInstance; GetInstance throws a RemotingException until then, and HasInstance lets callers
 * check first. Each forwarding method calls localObserver directly, so Attach has to run before
 * any call.
 */
using System;
using System.Runtime.Remoting;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class RemoteServerCache
    {
        private static RemoteServerCache instance;
        private static IRemoteServerObserver localObserver;

        private RemoteServerCache()
        {
        }

        public static void Attach(IRemoteServerObserver observer)
        {
            // A second Attach replaces the first observer.
            localObserver = observer;
        }

        public static RemoteServerCache CreateInstance()
        {
            if (instance == null)
            {
                instance = new RemoteServerCache();
            }

            return instance;
        }

        public static bool HasInstance()
        {
            return (instance != null);
        }

        public static RemoteServerCache GetInstance()
        {
            if (instance == null)
            {
                // Calls that arrive before a receiver registered fail here instead of creating the
                // cache.
                throw new RemotingException("No remote server cache");
            }

            return instance;
        }

        public void RegisterRemoteReceiverCommunicationId(string listenerIdGuid)
        {
            localObserver.SetListenerId(listenerIdGuid);
        }

        public void StatusListenerConnected()
        {
            // Connecting a status listener triggers the same RefreshStates as the method below.
            localObserver.RefreshStates();
        }

        public void SetTelemetryControlGroupIdFilter(Guid id)
        {
            localObserver.SetTelemetryControlGroupIdFilter(id);
        }

        public Guid GetTelemetryControlGroupIdFilter()
        {
            return localObserver.GetTelemetryControlGroupIdFilter();
        }

        public void RefreshControlGroup(Guid id)
        {
            localObserver.RefreshControlGroup(id);
        }

        public void RefreshStates()
        {
            localObserver.RefreshStates();
        }

        public void SetValue(string id, ServerValue value)
        {
            localObserver.SetValue(id, value);
        }

        public void RemoveClient(string listenerIdGuid)
        {
            localObserver.RemoveClient(listenerIdGuid);
        }
    }
}
