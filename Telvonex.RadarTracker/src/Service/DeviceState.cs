using System;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// States of a TrackerUnit
    /// </summary>
    [Serializable]
    public class DeviceState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceState" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="status">The status.</param>
        public DeviceState(string id, DeviceStatus status)
        {
            // Id is a string here, unlike the Guid of a TrackerUnit.
            Id = id;
            Status = status;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public DeviceStatus Status { get; set; }
    }
}
