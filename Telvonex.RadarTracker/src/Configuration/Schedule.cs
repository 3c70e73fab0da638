using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{
    public class Schedule
    {
        /// <summary>
        /// Needed by XmlSerializer, which fills Id and Name from attributes.
        /// </summary>
        public Schedule()
        {
            
        }

        public Schedule(string id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// The unique ID of the schedule.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The display name of the schedule.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        public override string ToString()
        {
            // Returns null when the XML omitted the name attribute.
            return Name;
        }
    }
}
