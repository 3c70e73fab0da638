using System;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// Coordinate in the map where X = 0, Y = 0 is in the upper left corner
    /// </summary>
    [Serializable]
    public class MapPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPoint"/> class.
        /// </summary>
        public MapPoint()
        {
            // Index stays 0 here, while the coordinate constructor defaults it to -1, so a default
            // point and a built point differ in Index.
            X = 0;
            Y = 0;
            Index = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPoint"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        public MapPoint(MapPoint point)
        {
            // Copies the values into a new instance so later changes to the source point do not
            // reach this one.
            X = point.X;
            Y = point.Y;
            // Index has no setter and is marked XmlIgnore, so it is only set by a constructor and
            // is lost on an XML round trip.
            Index = point.Index;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPoint"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="index">The index.</param>
        public MapPoint(int x, int y, int index = -1)
        {
            // Y grows downward from the upper left corner, so north on the map is a smaller Y
            // value.
            X = x;
            Y = y;
            Index = index;
        }

        /// <summary>
        /// Gets or sets the x coordinate.
        /// </summary>
        /// <value>
        /// The x coordinate.
        /// </value>
        [XmlAttribute(AttributeName = "x")]
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the y coordinate.
        /// </summary>
        /// <value>
        /// The y coordinate.
        /// </value>
        [XmlAttribute(AttributeName = "y")]
        public int Y { get; set; }

        /// <summary>
        /// Gets the index of this <see cref="MapPoint"/>.
        /// </summary>
        /// <value>
        /// The index of this <see cref="MapPoint"/>.
        /// </value>
        [XmlIgnore]
        public int Index { get; }
    }
}
