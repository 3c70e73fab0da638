using System;

namespace Telvonex.RadarTracker.Service.Communication
{
    /// <summary>
    /// Event arguments for class <see cref="IClientCommunication"/> for event OnConnectionStateChanged
    /// </summary>
    /// <remarks>
    /// Implements the <see cref="EventArgs" />
    /// </remarks>
    public class ConnectionStateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateEventArgs"/> class.
        /// </summary>
        /// <param name="connectionState">State of the connection.</param>
        public ConnectionStateEventArgs(ConnectionStates connectionState)
        {
            // The connection state can only be set by the constructor.
            ConnectionState = connectionState;
        }

        /// <summary>
        /// Gets the state of the connection.
        /// </summary>
        /// <value>
        /// The state of the connection.
        /// </value>
        public ConnectionStates ConnectionState { get; private set; }
    }
}
