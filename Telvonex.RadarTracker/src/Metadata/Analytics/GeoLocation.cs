/*
 * Geographic position read from lon, lat and elevation attributes; MetadataService prefers the one
 * under an appearance's extension over the appearance's own.
 */
namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    [XmlType("GeoLocation")]
    public class GeoLocation
    {
        [XmlAttribute(AttributeName = "lon")]
        public double Longitude { get; set; }

        [XmlAttribute(AttributeName = "lat")]
        public double Latitude { get; set; }

        [XmlAttribute(AttributeName = "elevation")]
        public double Elevation { get; set; }
    }
}
