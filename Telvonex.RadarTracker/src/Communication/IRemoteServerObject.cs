using Telvonex.RadarTracker.Service;
using System;

namespace Telvonex.RadarTracker.Communication
{
    /// <summary>
    /// This is the RemoteServerObject communication interface.
    /// Communication is made to the service through this.
    /// </summary>
    public interface IRemoteServerObject
    {
        void RegisterRemoteReceiverCommunicationId(string idGuid);
        void RefreshControlGroup(Guid id);
        Guid TelemetryControlGroupIdFilter { get; set; }
        void RemoveClient(string idGuid);
    }
}
