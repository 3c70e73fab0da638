using System;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Arguments for a TrackerUnit group state change events
    /// </summary>
    /// <seealso cref="EventArgs" />
    [Serializable]
    public class DeviceStateGroupEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStateGroupEventArgs" /> class.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="deviceState">State of the device.</param>
        public DeviceStateGroupEventArgs(Guid groupId, DeviceState deviceState)
        {
            // Ties one device state to the group it belongs to.
            GroupId = groupId;
            // Both properties are read-only, so the pairing is fixed once it is built.
            DeviceState = deviceState;
        }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        /// <value>
        /// The group identifier.
        /// </value>
        public Guid GroupId { get; }

        /// <summary>
        /// Gets the state of the device.
        /// </summary>
        /// <value>
        /// The state of the device.
        /// </value>
        public DeviceState DeviceState { get; }
    }
}
