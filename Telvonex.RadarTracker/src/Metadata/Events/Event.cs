/*
 * Root Event element wrapping a single NotificationMessage, whose Topic and Message
 * MetadataService reads.
 */
namespace Telvonex.RadarTracker.Metadata.Events
{
    using System.Xml.Serialization;

    [XmlRoot("Event", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class Event
    {
        [XmlElement("NotificationMessage")]
        public NotificationMessage NotificationMessage { get; set; }
    }
}
