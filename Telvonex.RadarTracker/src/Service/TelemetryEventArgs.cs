using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telvonex.RadarTracker.ObjectAnalysis;
using Telvonex.RadarTracker.Ptz;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Tracking data for a ControlGroup
    /// </summary>
    [Serializable]
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API, Serializable members")]
    public class TelemetryEventArgs : EventArgs
    {
        /// <summary>
        /// The lists start as null; receivers must check them.
        /// </summary>
        public TelemetryEventArgs(Guid controlGroupId)
        {
            // The group Id can only be set by the constructor.
            ControlGroupId = controlGroupId;
        }

        /// <summary>
        /// Gets the control group identifier.
        /// </summary>
        /// <value>
        /// The control group identifier.
        /// </value>
        public Guid ControlGroupId { get; private set; }

        /// <summary>
        /// Gets or sets the PTZ camera list.
        /// </summary>
        /// <value>
        /// The PTZ camera list.
        /// </value>
        public List<PtzCamera> PtzCameraList { get; set; }

        /// <summary>
        /// Gets or sets the analytics object list.
        /// </summary>
        /// <value>
        /// The analytics object list.
        /// </value>
        public List<AnalyticsObject> AnalyticsObjectList { get; set; }
    }
}
