/*
 * Describes one object seen in an analytics frame: its id, outline, geographic location,
 * classification and likelihood, and radar data. Shape, Location and RadarObjectInfo start as new
 * empty objects, so they are not null unless a setter or the deserializer replaces them; the
 * Coordinate and Velocity inside RadarObjectInfo still start null.
 */
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    public class FrameAnalyticsObject
    {
        /// <remarks/>
        [XmlElement("ObjectId")]
        public int ObjectId { get; set; }

        /// <remarks/>
        [XmlElement("Shape")]
        public Shape Shape { get; set; } = new Shape();

        /// <remarks/>
        [XmlElement("Location")]
        public Location Location { get; set; } = new Location();

        /// <remarks/>
        [XmlElement("ClassificationType")]
        public ClassificationType ClassificationType { get; set; }

        /// <remarks/>
        [XmlElement("ClassificationLikelyHood")]
        public double ClassificationLikelyHood { get; set; }

        /// <remarks/>
        [XmlElement("RadarObjectInfo")]
        public RadarObjectInfo RadarObjectInfo { get; set; } = new RadarObjectInfo();
    }
}
