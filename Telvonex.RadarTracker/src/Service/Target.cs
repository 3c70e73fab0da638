using System;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Data class that represents a target location in the map of a control group
    /// </summary>
    [Serializable]
    public class Target : ServerValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Target"/> class.
        /// </summary>
        /// <param name="controlGroupId">The control group identifier.</param>
        /// <param name="id">The TrackerUnit identifier.</param>
        /// <param name="location">The location in the map.</param>
        /// <param name="lifeSpan">The life span of the target on the server.</param>
        public Target(Guid controlGroupId, string id, MapPoint location, TimeSpan lifeSpan) :base(lifeSpan)
        {
            // The life span decides when the target expires on the server.
            ControlGroupId = controlGroupId;
            Location = location;
            // The hash of a string can change between processes, so the Id is only stable within
            // one run. Math.Abs throws OverflowException when the hash is int.MinValue.
            Id = Math.Abs(id.GetHashCode());
        }

        /// <summary>
        /// Gets the control group identifier.
        /// </summary>
        /// <value>
        /// The control group identifier.
        /// </value>
        public Guid ControlGroupId { get; private set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The TrackerUnit identifier.
        /// </value>
        public int Id { get; set; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <value>
        /// The location the bird's eye map.
        /// </value>
        public MapPoint Location { get; private set; }
    }
}
