namespace Telvonex.RadarTracker.Service.Communication {
    using System;
    public interface IRemoteServerObject {
        Guid TelemetryControlGroupIdFilter { get; set; }
        /// <summary>
        /// Takes the listener id as a string, not a Guid.
        /// </summary>
        void RegisterRemoteReceiverCommunicationId(string idGuid);
        void RefreshControlGroup(Guid id);
        /// <summary>
        /// Takes the listener id the client registered, as the observer's RemoveClient does.
        /// </summary>
        void RemoveClient(string idGuid);
    }
}
