/*
 * Radar velocity with speed from the m-s attribute and an angle; MetadataService maps Speed to
 * MeterPerSecond unchanged.
 */
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Analytics.RadarExtensions
{
    [XmlType("Velocity", Namespace = "http://www.telvonex.com/2017/radar/axrt")]
    public class Velocity
    {
        [XmlAttribute(AttributeName = "m-s")]
        public double Speed { get; set; }

        [XmlAttribute(AttributeName = "angle")]
        public double Angle { get; set; }
    }
}
