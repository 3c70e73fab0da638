/*
 * Root object of a metadata document, which XmlSerializer maps to a MetadataStream element in the
 * namespace given below. A child element that is missing from the input leaves its property null,
 * so any of the three sections may be absent.
 */
using System.Xml.Serialization;
using Telvonex.RadarTracker.Metadata.Analytics;
using Telvonex.RadarTracker.Metadata.Events;
using Telvonex.RadarTracker.Metadata.Ptz;

// ReSharper disable once CheckNamespace
namespace Telvonex.RadarTracker.Metadata
{
    [XmlRoot("MetadataStream", Namespace = "http://www.onvif.org/ver10/schema")]
    public class MetadataStream
    {
        [XmlElement("VideoAnalytics")]
        public VideoAnalytics VideoAnalytics { get; set; }

        [XmlElement("Event")]
        public Event Event { get; set; }

        [XmlElement("PTZ")]
        public PtzStream Ptz { get; set; }
    }
}
