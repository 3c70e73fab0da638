/*
 * Holds one polygon as a list of double pairs that starts empty. The setter can swap in another
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Telvonex.RadarTracker.Tracking
{
    public class PolygonPoints
    {
        public PolygonPoints()
        {
            PointList = new List<Tuple<double, double>>();
        }

        public List<Tuple<double, double>> PointList
        {
            get;
            set;
        }
    }
}
