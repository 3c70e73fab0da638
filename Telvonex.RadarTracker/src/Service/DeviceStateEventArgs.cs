using System;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Arguments for a TrackerUnit state changed event
    /// </summary>
    /// <seealso cref="EventArgs" />
    [Serializable]
    public class DeviceStateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStateEventArgs" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="status">The status.</param>
        public DeviceStateEventArgs(string id, DeviceStatus status)
        {
            // A new DeviceState is built for every event, so it is not shared with the sender.
            DeviceState = new DeviceState(id, status);
        }

        /// <summary>
        /// Gets or sets the state of the device.
        /// </summary>
        /// <value>
        /// The state of the device.
        /// </value>
        public DeviceState DeviceState { get; set; }
    }
}
