using System;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Arguments for a Property state change event
    /// </summary>
    /// <seealso cref="EventArgs" />
    [Serializable]
    public class PropertyStateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyStateEventArgs" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <param name="groupId">The group identifier.</param>
        public PropertyStateEventArgs(string id, object value, PropertyStateType type, Guid groupId)
        {
            // Value is untyped; Type tells receivers how to read it.
            Id = id;
            Value = value;
            Type = type;
            // GroupId routes the change to one control group.
            GroupId = groupId;
        }

        /// <summary>
        /// Gets or sets the group identifier.
        /// </summary>
        /// <value>
        /// The group identifier.
        /// </value>
        public Guid GroupId { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public PropertyStateType Type { get; set; }
    }
}
