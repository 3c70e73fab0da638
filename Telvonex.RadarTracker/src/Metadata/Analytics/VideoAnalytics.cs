namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Xml.Serialization;

    /// <summary>
    /// Holds the single frame of detected objects carried by one analytics message.
    /// </summary>
    [XmlType("VideoAlanlytics")]
    public class VideoAnalytics
    {
        /// <summary>
        /// Gets or sets a Frame with information about detected objects
        /// </summary>
        [XmlElement("Frame")]
        public Frame Frame { get; set; }
    }
}
