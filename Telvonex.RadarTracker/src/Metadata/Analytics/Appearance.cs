namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System;
    using System.Xml.Serialization;

    using Telvonex.RadarTracker.Metadata.Analytics.RadarExtensions;

    /// <summary>
    /// Everything known about one detected object: its shape, class, location and radar extension.
    /// </summary>
    [XmlType("Appearance")]
    public class Appearance
    {
        /// <summary>
        /// Gets or sets the shape (bounding box, center of gravity) of the  detected object.
        /// </summary>
        [XmlElement("Shape")]
        public Shape Shape { get; set; }

        /// <summary>
        /// Gets or sets information about the detected class
        /// </summary>
        [XmlElement("Class")]
        public Class Class { get; set; }

        /// <summary>
        /// Gets or sets information about the detected object's geo location
        /// </summary>
        [XmlElement("GeoLocation")]
        public GeoLocation GeoLocation { get; set; }

        /// <summary>
        /// The extension can carry a second GeoLocation, which the service prefers over the one on
        /// Appearance.
        /// </summary>
        [XmlElement("Extension")]
        public AppearanceExtension AppearanceExtension { get; set; }
    }

    /// <summary>
    /// Extension block whose radar data lives in its own XML namespace, separate from the rest of
    /// the message.
    /// </summary>
    [XmlType("Extension")]
    public class AppearanceExtension
    {
        /// <summary>
        /// Gets or sets the <see cref="GeoLocation"/> of the detected object
        /// </summary>
        [XmlElement("GeoLocation")]
        public GeoLocation GeoLocation { get; set; }

        /// <summary>
        /// The namespace must match the one on RadarObjectInfo or the element is silently skipped
        /// and left null.
        /// </summary>
        [XmlElement("RadarObjectInfo", Namespace = "http://www.telvonex.com/2017/radar/axrt")]
        public RadarObjectInfo RadarObjectInfo { get; set; }
    }

    [XmlType("ClassCandidate")]
    public class ClassCandidate
    {
        /// <summary>
        /// An object built without a type counts as Other until the XML supplies one.
        /// </summary>
        public ClassCandidate() : this(ClassType.Other)
        {
        }

        public ClassCandidate(ClassType type)
        {
            this.ClassType = type;
        }

        [XmlElement("Type")]
        public ClassType ClassType { get; set; }

        [XmlElement("Likelihood")]
        public float Likelihood { get; set; }
    }

    /// <summary>
    /// Either ClassCandidate or the older Type element is present; the service checks
    /// ClassCandidate first.
    /// </summary>
    [XmlType("Class")]
    public class Class
    {
        [XmlElement("ClassCandidate")]
        public ClassCandidate ClassCandidate { get; set; }

        /// <summary>
        /// For backwards compatibility with 9.10.0 firmware
        /// </summary>
        [XmlElement("Type")]
        public TypeClass ClassType { get; set; }
    }
}
