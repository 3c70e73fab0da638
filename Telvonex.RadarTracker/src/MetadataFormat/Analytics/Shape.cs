/*
 * Holds an object's outline as a bounding box, a center point and a polygon list; all three start
 * as new empty instances.
 */
using System.Collections.Generic;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    public class Shape
    {
        /// <remarks/>
        public BoundingBox BoundingBox { get; set; } = new BoundingBox();

        /// <remarks/>
        public AnalyticsPoint CenterOfGravity { get; set; } = new AnalyticsPoint();

        /// <remarks/>
        public IList<AnalyticsPoint> Polygon { get; set; } = new List<AnalyticsPoint>();
    }
}
