/*
 * XML point with x and y attributes, serialized as a Point element and used as a polygon vertex.
 */
namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    [XmlType("Point")]
    public class AnalyticsPoint
    {
        [XmlAttribute(AttributeName = "x")]
        public double X { get; set; }

        [XmlAttribute(AttributeName = "y")]
        public double Y { get; set; }
    }
}
