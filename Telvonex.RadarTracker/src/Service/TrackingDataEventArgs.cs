using System;
using System.Collections.Generic;
using Telvonex.RadarTracker.ObjectAnalysis;
using Telvonex.RadarTracker.Ptz;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Tracking data for a ControlGroup
    /// </summary>
    [Serializable]
    public class TrackingDataEventArgs : EventArgs
    {
        /// <summary>
        /// Same as TelemetryEventArgs but with IList, so callers may pass any list.
        /// </summary>
        public TrackingDataEventArgs(Guid controlGroupId)
        {
            // The lists start as null until they are assigned.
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
        public IList<PtzCamera> PtzCameraList { get; set; }

        /// <summary>
        /// Gets or sets the analytics object list.
        /// </summary>
        /// <value>
        /// The analytics object list.
        /// </value>
        public IList<AnalyticsObject> AnalyticsObjectList { get; set; }
    }
}
