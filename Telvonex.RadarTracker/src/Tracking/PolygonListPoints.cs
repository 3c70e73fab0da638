/*
 * Wraps a list of polygons that starts empty, so callers can add right away. The setter can
 * replace the whole list.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Telvonex.RadarTracker.Tracking
{
    public class PolygonListPoints
    {
        public PolygonListPoints()
        {
            PolygonList = new List<PolygonPoints>();
        }

        public List<PolygonPoints> PolygonList
        {
            get;
            set;
        }
    }
}
