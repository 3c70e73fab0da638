using System;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// Holds camera specific information for PTZ
    /// </summary>
    [Serializable]
    public class PtzInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PtzInfo"/> class.
        /// </summary>
        public PtzInfo()
        {
            // Zero means the limits are unknown, which is what GetPtzInfoAsync returns when the
            // camera does not report both field angles.
            MinFieldOfView = 0;
            MaxFieldOfView = 0;
            // CanDisableProportionalSpeed is not set here, so it keeps the default of false until
            // a caller assigns it.
            OnvifOpticalZoomLimit = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PtzInfo"/> class.
        /// </summary>
        /// <param name="minFieldOfView">The minimum field of view.</param>
        /// <param name="maxFieldOfView">The maximum field of view.</param>
        public PtzInfo(double minFieldOfView, double maxFieldOfView)
            : this()
        {
            // No check is made that the minimum is below the maximum; callers must pass them in
            // that order.
            this.MinFieldOfView = minFieldOfView;
            this.MaxFieldOfView = maxFieldOfView;
            // Field angles read from the device span its optical zoom, so the status stream's zoom
            // runs 0 to 1 over them.
            this.OnvifOpticalZoomLimit = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PtzInfo"/> class.
        /// </summary>
        /// <param name="minFieldOfView">The minimum field of view.</param>
        /// <param name="maxFieldOfView">The maximum field of view.</param>
        /// <param name="onvifOpticalZoomLimit">The ONVIF optical zoom limit.</param>
        public PtzInfo(double minFieldOfView, double maxFieldOfView, double onvifOpticalZoomLimit)
            : this()
        {
            // The optical zoom limit is kept as given and is not checked against the field of view
            // bounds.
            this.MinFieldOfView = minFieldOfView;
            this.MaxFieldOfView = maxFieldOfView;
            this.OnvifOpticalZoomLimit = onvifOpticalZoomLimit;
        }

        /// <summary>
        /// Gets or sets the minimum field of view.
        /// </summary>
        /// <value>
        /// The minimum field of view.
        /// </value>
        public double MinFieldOfView { get; set; }

        /// <summary>
        /// Gets or sets the maximum field of view.
        /// </summary>
        /// <value>
        /// The maximum field of view.
        /// </value>
        public double MaxFieldOfView { get; set; }

        /// <summary>
        /// Gets or sets the ONVIF optical zoom limit.
        /// </summary>
        /// <value>
        /// The ONVIF optical zoom limit.
        /// </value>
        /// <remarks>
        /// This value is specified by the ONVIF API. It describes the camera's maximum optical zoom level.
        /// </remarks>
        public double OnvifOpticalZoomLimit { get; set; }

        /// <summary>
        /// Gets or sets whether or not the camera allows to disable proportional speed.
        /// </summary>
        /// <value>
        /// When <c>true</c>, proportional speed can be disabled in the camera.
        /// </value>
        public bool CanDisableProportionalSpeed { get; set; }
    }
}
