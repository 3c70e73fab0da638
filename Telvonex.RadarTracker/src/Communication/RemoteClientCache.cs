/*
 * Passes telemetry and status updates to every attached observer. Observers live in a static
 * concurrent dictionary keyed by client GUID, so Attach and DeAttach work without an instance and
 * every instance sends to the same set.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Communication
{
    public class RemoteClientCache
    {
        private static RemoteClientCache instance;
        private static ConcurrentDictionary<string, IRemoteClientObserver> localObserverDictionary =
            new ConcurrentDictionary<string, IRemoteClientObserver>();

        private RemoteClientCache()
        {
        }

        public static void Attach(IRemoteClientObserver observer, string clientGuid)
        {
            // TryAdd keeps the first observer for a GUID; attaching again under the same GUID does
            // nothing.
            localObserverDictionary.TryAdd(clientGuid, observer);
        }

        public static RemoteClientCache GetInstance()
        {
            if (instance == null)
            {
                instance = new RemoteClientCache();
            }
            return instance;
        }

        public void SendTelemetryData(Service.TelemetryArgs telemetry)
        {
            // Enumerating a ConcurrentDictionary does not throw when observers attach or detach
            // meanwhile.
            foreach (KeyValuePair<string, IRemoteClientObserver> item in localObserverDictionary)
            {
                IRemoteClientObserver o = item.Value;
                if (o != null)
                {
                    // An exception from an observer leaves this loop, so later observers miss this
                    // update.
                    o.SendTelemetryData(telemetry);
                }
            }
        }

        public void SendStatusInfo(Service.StateChangedArgs status)
        {
            foreach (KeyValuePair<string, IRemoteClientObserver> item in localObserverDictionary)
            {
                IRemoteClientObserver o = item.Value;
                if (o != null)
                {
                    o.SendStatusInfo(status);
                }
            }
        }

        public static void DeAttach(string clientGuid)
        {
            localObserverDictionary.TryRemove(clientGuid, out _);
        }
    }
}
