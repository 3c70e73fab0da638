namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System;
    using System.Collections.Generic;

    using System.Xml.Serialization;

    /// <summary>
    /// One frame of analytics with its timestamp and the objects seen in it.
    /// </summary>
    [XmlType("Frame")]
    public class Frame
    {
        /// <summary>
        /// Gets or sets the UTC time
        /// </summary>
        [XmlAttribute(AttributeName = "UtcTime")]
        public DateTime UtcTime { get; set; }

        /// <summary>
        /// Gets or sets a list of detected objects in a frame
        /// </summary>
        [XmlElement("Object")]
        public List<FrameObject> ObjectList { get; set; }
    }
}
