/*
 * Holds a radar object's polar position, as RadarObjectInfo.PolarCoordinate: an angle, a range and
 * an elevation angle, with no units set here.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public class Coordinate
    {
        /// <remarks/>
        public double Angle { get; set; }

        /// <remarks/>
        public double Range { get; set; }

        /// <remarks/>
        public double ElevationAngle { get; set; }
    }
}
