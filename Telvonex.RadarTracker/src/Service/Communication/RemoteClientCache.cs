/*
 * Sends telemetry and status updates to every observer attached under a client GUID. The
 * dictionary is static, so Attach and DeAttach are static and all instances share one set of
 * observers; the instance holds no state of its own.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class RemoteClientCache
    {
        static ConcurrentDictionary<string, IRemoteClientObserver> localObserverDictionary = new ConcurrentDictionary<string, IRemoteClientObserver>();
        private static RemoteClientCache instance;

        private RemoteClientCache()
        {
        }

        public static void Attach(IRemoteClientObserver observer, string clientGuid)
        {
            // A GUID already present keeps its first observer.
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

        public static void DeAttach(string clientGuid)
        {
            // An unknown GUID is ignored.
            localObserverDictionary.TryRemove(clientGuid, out _);
        }

        public void SendTelemetryData(TelemetryEventArgs telemetry)
        {
            foreach (KeyValuePair<string, IRemoteClientObserver> item in localObserverDictionary)
            {
                IRemoteClientObserver observer = item.Value;

                if (observer != null)
                {
                    // An observer's exception leaves the loop and later observers miss this
                    // update.
                    observer.SendTelemetryData(telemetry);
                }
            }
        }

        public void SendStatusInfo(StateChangedArgs status)
        {
            foreach (KeyValuePair<string, IRemoteClientObserver> item in localObserverDictionary)
            {
                IRemoteClientObserver observer = item.Value;

                if (observer != null)
                {
                    observer.SendStatusInfo(status);
                }
            }
        }
    }
}
