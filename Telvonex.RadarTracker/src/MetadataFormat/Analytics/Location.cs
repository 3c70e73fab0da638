/*
 * Holds an object's geographic position as latitude, longitude and elevation doubles, each zero
 * until set.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Public API")]
    public class Location
    {
        /// <remarks/>
        public double Latitude { get; set; }

        /// <remarks/>
        public double Longitude { get; set; }

        /// <remarks/>
        public double Elevation { get; set; }
    }
}
