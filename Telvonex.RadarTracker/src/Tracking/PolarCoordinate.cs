namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// A coordinate in polar coordinates, where the pole is relative to a pan tilt coordinate and unit angle U is relative
    /// to North = U = 0. With increasing angle turning clock-wise towards East.
    /// </summary>
    public class PolarCoordinate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PolarCoordinate"/> class.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="distance">The distance.</param>
        public PolarCoordinate(double angle, double distance)
        {
            // The angle is in degrees, with 0 at North and growing clockwise, measured before the
            // unit's Direction is added.
            Angle = angle;
            // The distance is in meters; TranslatePolarCoordinateToMap divides it by Map.Scale to
            // get pixels.
            Distance = distance;
        }

        /// <summary>
        /// Gets the angle.
        /// </summary>
        /// <value>
        /// The angle.
        /// </value>
        public double Angle { get; }

        /// <summary>
        /// Gets the distance.
        /// </summary>
        /// <value>
        /// The distance.
        /// </value>
        public double Distance { get; }
    }
}
