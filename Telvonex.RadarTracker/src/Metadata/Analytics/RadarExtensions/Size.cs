/*
 * Object size held in the m attribute; MetadataService copies it into SizeInMeters.
 */
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Analytics.RadarExtensions
{
    [XmlType("Size", Namespace = "http://www.telvonex.com/2017/radar/axrt")]
    public class Size
    {
        [XmlAttribute(AttributeName="m")]
        public double Value { get; set; }
    }
}
