using System;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Arguments for when a ControlGroup state has changed
    /// </summary>
    /// <seealso cref="EventArgs" />
    [Serializable]
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="controlGroupId">The control group identifier.</param>
        public StateChangedEventArgs(Guid controlGroupId)
        {
            // The lists are empty rather than null, so receivers can iterate them straight away.
            ControlGroupId = controlGroupId;
            // ControlGroupStatus keeps its default until it is set.
            DeviceStates = new List<DeviceState>();
            PropertyStates = new List<PropertyStateEventArgs>();
        }

        /// <summary>
        /// Gets or sets the control group identifier.
        /// </summary>
        /// <value>
        /// The control group identifier.
        /// </value>
        public Guid ControlGroupId { get; set; }

        /// <summary>
        /// Gets or sets the status of the control group.
        /// </summary>
        /// <value>
        /// The control group status.
        /// </value>
        public ControlGroupStatus ControlGroupStatus { get; set; }

        /// <summary>
        /// Gets or sets the device states.
        /// </summary>
        /// <value>
        /// The device states.
        /// </value>
        public List<DeviceState> DeviceStates { get; set; }

        /// <summary>
        /// Gets or sets the property states.
        /// </summary>
        /// <value>
        /// The property states.
        /// </value>
        public List<PropertyStateEventArgs> PropertyStates { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [state has changed].
        /// When <c>true</c> IP address and/or video resolution has changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if [state has changed]; otherwise, <c>false</c>.
        /// </value>
        public bool StateHasChanged { get; set; }
    }
}
