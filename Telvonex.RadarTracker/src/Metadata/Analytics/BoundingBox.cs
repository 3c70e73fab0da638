/*
 * Rectangle read from a BoundingBox element's left, top, right and bottom attributes;
 * MetadataService copies the four doubles unchanged into its output bounding box.
 */
namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    [XmlType("BoundingBox")]
    public class BoundingBox
    {
        [XmlAttribute(AttributeName = "left")]
        public double Left { get; set; }

        [XmlAttribute(AttributeName = "top")]
        public double Top { get; set; }

        [XmlAttribute(AttributeName = "right")]
        public double Right { get; set; }

        [XmlAttribute(AttributeName = "bottom")]
        public double Bottom { get; set; }
    }
}
