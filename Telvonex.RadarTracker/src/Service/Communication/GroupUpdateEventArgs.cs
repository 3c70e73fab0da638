using System;

namespace Telvonex.RadarTracker.Service.Communication
{
    /// <summary>
    /// Used by on <see cref="IClientCommunication"/> to transmit API events from the SignalR message hub to the facade
    /// </summary>
    /// <remarks>
    /// Implements the <see cref="EventArgs" />
    /// </remarks>
    public class GroupUpdateEventArgs : EventArgs
    {
        public GroupUpdateEventArgs(Guid id)
        {
            // The Id names the control group the server should refresh.
            Id = id;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid Id { get; private set; }
    }
}
