namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    /// <summary>
    /// This class is for backward compatibility for firmware &lt; 9.10.1
    /// </summary>
    public class TypeClass
    {
        /// <summary>
        /// The enum is read from the element text, so text matching no ClassType member makes
        /// deserialization throw.
        /// </summary>
        [XmlText]
        public ClassType ClassType { get; set; }

        /// <summary>
        /// Read from an attribute here, while ClassCandidate reads it from a child element.
        /// </summary>
        [XmlAttribute("Likelihood")]
        public float Likelihood { get; set; }
    }
}
