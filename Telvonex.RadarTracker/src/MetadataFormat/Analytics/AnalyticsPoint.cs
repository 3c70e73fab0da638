/*
 * Holds one X and Y point, as Shape uses it for a center of gravity and for each polygon vertex.
 */
namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    public class AnalyticsPoint
    {
        /// <remarks/>
        public double X { get; set; }

        /// <remarks/>
        public double Y { get; set; }
    }
}
