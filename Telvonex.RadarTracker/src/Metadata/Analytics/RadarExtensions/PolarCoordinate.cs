/*
 * Radar position given by angle and range attributes in the radar extension namespace;
 * MetadataService copies both into a Coordinate without conversion.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Analytics.RadarExtensions
{
    [XmlType("PolarCoordinate", Namespace = "http://www.telvonex.com/2017/radar/axrt")]
    public class PolarCoordinate
    {
        [XmlAttribute(AttributeName = "angle")]
        public double Angle{ get; set; }

        [XmlAttribute(AttributeName = "range")]
        public double Range { get; set; }
    }
}
