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
        /// Takes no id, unlike the observer's RemoveClient.
        /// </summary>
        void RemoveClient();
    }
}
