/*
 * Point read from a CenterOfGravity element's x and y attributes; MetadataService copies both into
 * an output point.
 */
namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    [XmlType("CenterOfGravity")]
    public class CenterOfGravity
    {
        [XmlAttribute(AttributeName = "x")]
        public double X { get; set; }

        [XmlAttribute(AttributeName = "y")]
        public double Y { get; set; }
    }
}
