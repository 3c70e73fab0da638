/*
 * Holds the four edges of an object's box inside Shape; this code sets no unit, range or check on
 * edge order.
 */
namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    public class BoundingBox
    {
        /// <remarks/>
        public double Left { get; set; }

        /// <remarks/>
        public double Top { get; set; }

        /// <remarks/>
        public double Right { get; set; }

        /// <remarks/>
        public double Bottom { get; set; }
    }
}
