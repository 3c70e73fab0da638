/*
 * Coordinate pair whose Index is fixed at construction: -1 by default from the full constructor,
 * and 0 from the parameterless one.
 */
using System;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    [Serializable]
    public class Point
    {
        public Point()
        {

        }

        public Point(float x, float y, int index = -1)
        {
            X = x;
            Y = y;
            Index = index;
        }

        public int Index { get; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}
