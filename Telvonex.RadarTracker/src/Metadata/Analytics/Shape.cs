namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    /// <summary>
    /// Groups the outline of one detected object; each of the three parts is optional in the XML
    /// and stays null when its element is absent.
    /// </summary>
    [XmlType("Shape")]
    public class Shape
    {
        /// <summary>
        /// Gets or sets rectangular boundry outlining detected object
        /// </summary>
        [XmlElement("BoundingBox")]
        public BoundingBox BoundingBox { get; set; }

        /// <summary>
        /// Gets or sets center of gravity of detected object
        /// </summary>
        [XmlElement("CenterOfGravity")]
        public CenterOfGravity CenterOfGravity { get; set; }
        
        /// <summary>
        /// Gets or sets polygon oulining detected object
        /// </summary>
        [XmlElement("Polygon")]
        public Polygon Polygon { get; set; }
    }
}
