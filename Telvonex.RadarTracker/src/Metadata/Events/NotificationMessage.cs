namespace Telvonex.RadarTracker.Metadata.Events
{
    using System.Xml.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Keeps the message as raw XML so it can be deserialized later as a SimpleEvent.
    /// </summary>
    [XmlRoot("NotificationMessage", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class NotificationMessage
    {
        /// <summary>
        /// Gets or sets the event message
        /// </summary>
        [XmlElement("Message")]
        public XElement Message { get; set; }

        /// <summary>
        /// Gets or sets message Topic
        /// </summary>
        public string Topic { get; set; }
    }
}
