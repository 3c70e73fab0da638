/*
 * Groups one radar object's polar position, velocity and size; MetadataService dereferences all
 * three without null checks, so a message lacking any fails conversion.
 */
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Analytics.RadarExtensions
{
    [XmlType("RadarObjectInfo", Namespace = "http://www.telvonex.com/2017/radar/axrt")]
    public class RadarObjectInfo
    {
        [XmlElement("PolarCoordinate")]
        public PolarCoordinate PolarCoordinate { get; set; }

        [XmlElement("Velocity")]
        public Velocity Velocity { get; set; }

        [XmlElement("Size")]
        public Size Size { get; set; }
    }
}
