/*
 * Event payload deserialized from a notification's Message element: a UTC timestamp, a property
 * operation and three name/value lists for source, key and data. Each list and its Items start
 * empty, so a message missing one of those elements still yields lists that MetadataService can
 * count and turn into dictionaries. Topic is not bound to XML and has to be set separately before
 * ToString is called, which strips namespace prefixes from it and appends every item as
 * Name=Value.
 */
namespace Telvonex.RadarTracker.Metadata.Events
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    [XmlRoot(ElementName="Message", Namespace = "http://www.onvif.org/ver10/schema")]
    public class SimpleEvent
    {
        /// <summary>
        /// Gets or sets for which topic simple event applies. It is a calculated value based on the event message.
        /// </summary>
        [XmlIgnore]
        public string Topic { get; set; }

        [XmlAttribute("UtcTime")]
        public DateTime Timestamp { get; set; }

        [XmlAttribute("PropertyOperation")]
        public string PropertyOperation { get; set; }

        [XmlElement("Source")]
        public SimpleItemList Source { get; set; } = new SimpleItemList();

        [XmlElement("Key")]
        public SimpleItemList Key { get; set; } = new SimpleItemList();

        [XmlElement("Data")]
        public SimpleItemList Data { get; set; } = new SimpleItemList();

        public override string ToString()
        {
            // Removes each run of characters without slash or colon that ends in a colon, e.g.
            // "ns1:Device/ns2:Status" becomes "Device/Status".
            var topicString = Regex.Replace(this.Topic, "[^/:]+:", string.Empty);
            topicString += "\n";
            if (this.Source != null)
            {
                // Each item is followed by "; ", so the items of all three lists run together on
                // the line after the topic.
                topicString = this.Source.Items.Aggregate(topicString, (current, item) => current + (item + "; "));
            }

            if (this.Key != null)
            {
                topicString = this.Key.Items.Aggregate(topicString, (current, item) => current + (item + "; "));
            }

            if (this.Data != null)
            {
                topicString = this.Data.Items.Aggregate(topicString, (current, item) => current + (item + "; "));
            }

            return topicString;
        }
    }

    public class SimpleItem
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        public override string ToString()
        {

            // Values over 20 characters are cut to their first 19 plus "...": a 25-character value
            // prints 19 characters, while a 20-character one prints whole.
            if (this.Value.Length > 20)
                return this.Name + "=" + this.Value.Substring(0, 19) + "...";
            else
                return this.Name + "=" + Value;
        }
    }

    public class SimpleItemList
    {
        [XmlElement("SimpleItem", typeof(SimpleItem))]
        public List<SimpleItem> Items { get; set; } = new List<SimpleItem>();
    }
}
