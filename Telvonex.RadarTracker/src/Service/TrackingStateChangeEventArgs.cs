using System;
using Telvonex.RadarTracker.Ptz;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Event args for when tracking state has changed for a PTZ camera
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class TrackingStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Tells receivers whether the camera started or stopped tracking.
        /// </summary>
        public TrackingStateChangeEventArgs(PtzCamera ptzCamera, bool trackingState)
        {
            IsTracking = trackingState;
            // The camera reference is kept as given, not copied.
            PtzCamera = ptzCamera;
        }

        /// <summary>
        /// Gets a value indicating whether the PTZ camera is tracking.
        /// </summary>
        /// <value>
        /// <c>true</c> if the PTZ camera is tracking; otherwise, <c>false</c>.
        /// </value>
        public bool IsTracking { get; }

        /// <summary>
        /// Gets the PTZ camera.
        /// </summary>
        /// <value>
        /// The PTZ camera.
        /// </value>
        public PtzCamera PtzCamera { get; }
    }
}
