/*
 * Holds a radar object's motion as a speed in meters per second plus a direction angle and an
 * elevation angle, all zero until set; this code fixes no angle unit.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Public API")]
    public class Velocity
    {
        /// <remarks/>
        public double MeterPerSecond { get; set; }

        /// <remarks/>
        public double Angle { get; set; }

        /// <remarks/>
        [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
        public double ElevationAngle { get; set; }
    }
}
