using System.Collections.Generic;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class RemoteClientCache
    {
        static Dictionary<string, IRemoteClientObserver> localObserverDictionary = new Dictionary<string, IRemoteClientObserver>();
        private static RemoteClientCache instance;

        private RemoteClientCache()
        {
        }

        public static void Attach(IRemoteClientObserver observer, string clientGuid)
        {
            localObserverDictionary.Add(clientGuid, observer);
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
            localObserverDictionary.Remove(clientGuid);
        }

        public void SendTelemetryData(TelemetryEventArgs telemetry)
        {
            foreach (KeyValuePair<string, IRemoteClientObserver> item in localObserverDictionary)
            {
                IRemoteClientObserver observer = item.Value;

                if (observer != null)
                {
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
