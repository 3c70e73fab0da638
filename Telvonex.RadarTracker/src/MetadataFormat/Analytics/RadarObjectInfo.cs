/*
 * Holds radar data for one analytics object: polar position, velocity and size in meters.
 * PolarCoordinate and Velocity start null, unlike the parts FrameAnalyticsObject creates.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Public API")]
    public class RadarObjectInfo
    {
        /// <remarks/>
        public Coordinate PolarCoordinate { get; set; }

        /// <remarks/>
        public Velocity Velocity { get; set; }

        /// <remarks/>
        public double SizeInMeters { get; set; }
    }
}
