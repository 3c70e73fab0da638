using Telvonex.RadarTracker.Ptz;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Data class to hold the tracking and operational error state of a ptz camera.
    /// </summary>
    /// <seealso cref="PtzCamera" />
    public class PtzCameraState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PtzCameraState"/> class.
        /// </summary>
        /// <param name="errorState">if set to <c>true</c> [error state].</param>
        /// <param name="trackingState">if set to <c>true</c> [tracking state].</param>
        /// <param name="ptzCamera">The PTZ camera.</param>
        /// <param name="deviceState">State of the device.</param>
        public PtzCameraState(bool errorState, bool trackingState, PtzCamera ptzCamera, DeviceState deviceState)
        {
            // The error and tracking flags can be changed later, but the camera stays fixed.
            ErrorState = errorState;
            TrackingState = trackingState;
            DeviceState = deviceState;
            // The camera reference is kept as given, not copied.
            PtzCamera = ptzCamera;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [error state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [error state]; otherwise, <c>false</c>.
        /// </value>
        public bool ErrorState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [tracking state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [tracking state]; otherwise, <c>false</c>.
        /// </value>
        public bool TrackingState { get; set; }

        /// <summary>
        /// Gets the PTZ camera.
        /// </summary>
        /// <value>
        /// The PTZ camera.
        /// </value>
        public PtzCamera PtzCamera { get; }

        /// <summary>
        /// Gets or sets the state of the device.
        /// </summary>
        /// <value>
        /// The state of the device.
        /// </value>
        public DeviceState DeviceState { get; set; }
    }
}
