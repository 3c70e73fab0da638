namespace Telvonex.RadarTrackingTrayApp.Calibration {
    /// <summary>
    /// A single calibration point
    /// </summary>
    internal sealed class CalibrationPoint {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationPoint(double pan, double tilt, double distance) {
            // Pan and tilt are in degrees, as the helper converts them with DegreeToRadian.
            // Distance is in meters on the map, the same unit as the estimated camera height.
            Pan = pan;
            Tilt = tilt;
            Distance = distance;
        }

        /// <summary>
        /// The PTZ pan value
        /// </summary>
        public double Pan { get; private set; }

        /// <summary>
        /// The PTZ tilt value
        /// </summary>
        public double Tilt { get; private set; }

        /// <summary>
        /// The estimated distance from the camera to the point the camera is looking at in the intersection
        /// between the pan and tilt calibration lines
        /// </summary>
        public double Distance { get; private set; }
    }
}
