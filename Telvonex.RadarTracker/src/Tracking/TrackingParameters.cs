using System;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// Configuration can upper and lower bound of the field of view for the camera and also compensate for the
    /// tracked object width and height.
    /// </summary>
    [Serializable]
    [XmlType(nameof(TrackingParameters))]
    public class TrackingParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingParameters"/> class.
        /// </summary>
        public TrackingParameters()
        {
            // These defaults frame a person sized target: 2 m tall, 1 m wide, with 7 m beside it,
            // 3.5 m above and 1.8 m below.
            ObjectHeightMeters = 2;
            ObjectWidthMeters = 1;
            SideSpaceMeters = 7;
            HeadSpaceMeters = 3.5;
            FootSpaceMeters = 1.8;
            UsePitchRollCompensation = true;
            // 16:9 is about 1.778, the common wide video frame.
            VideoAspectRatio = 16.0 / 9.0;
            // The view never gets narrower than 10 m, and a 2 m margin is added around the framed
            // area.
            MinViewSizeMeters = 10;
            ViewSizeMarginMeters = 2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingParameters"/> class.
        /// </summary>
        /// <param name="trackingParameters">The tracking parameters.</param>
        public TrackingParameters(TrackingParameters trackingParameters)
        {
            // Copy constructor. Any new property must be added here too, or copies will silently
            // fall back to the default of the type.
            ObjectHeightMeters = trackingParameters.ObjectHeightMeters;
            ObjectWidthMeters = trackingParameters.ObjectWidthMeters;
            SideSpaceMeters = trackingParameters.SideSpaceMeters;
            HeadSpaceMeters = trackingParameters.HeadSpaceMeters;
            FootSpaceMeters = trackingParameters.FootSpaceMeters;
            VideoAspectRatio = trackingParameters.VideoAspectRatio;
            // Pitch and roll compensation is copied as well, so a copy tilts the same way as the
            // source.
            UsePitchRollCompensation = trackingParameters.UsePitchRollCompensation;
            MinViewSizeMeters = trackingParameters.MinViewSizeMeters;
            ViewSizeMarginMeters = trackingParameters.ViewSizeMarginMeters;
        }

        /// <summary>
        /// Gets or sets the height of the object in meters.
        /// </summary>
        /// <value>
        /// The height of the object in meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element <c>&lt;ObjectHeightMeters></c>
        /// </remarks>
        [XmlElement("ObjectHeightMeters")]
        public double ObjectHeightMeters { get; set; }

        /// <summary>
        /// Gets or sets the width of the object in meters.
        /// </summary>
        /// <value>
        /// The width of the object in meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;ObjectWidthMeters>
        /// </remarks>
        [XmlElement("ObjectWidthMeters")]
        public double ObjectWidthMeters { get; set; }

        /// <summary>
        /// Gets or sets the width of the space to the side of the object in meters.
        /// </summary>
        /// <value>
        /// The side space in meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;SideSpaceMeters>
        /// </remarks>
        [XmlElement("SideSpaceMeters")]
        public double SideSpaceMeters { get; set; }

        /// <summary>
        /// Gets or sets the width of the space above the object in meters.
        /// </summary>
        /// <value>
        /// The head space in meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;HeadSpaceMeters>
        /// </remarks>
        [XmlElement("HeadSpaceMeters")]
        public double HeadSpaceMeters { get; set; }

        /// <summary>
        /// Gets or sets the width of the space below the object in meters.
        /// </summary>
        /// <value>
        /// The foot space in meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;FootSpaceMeters>
        /// </remarks>
        [XmlElement("FootSpaceMeters")]
        public double FootSpaceMeters { get; set; }

        /// <summary>
        /// Gets or sets the video aspect ratio.
        /// </summary>
        /// <value>
        /// The video aspect ratio.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;VideoAspectRatio>
        /// </remarks>
        [XmlElement("VideoAspectRatio")]
        public double VideoAspectRatio { get; set; }

        /// <summary>
        /// Gets or sets whether or not pitch roll compensation is demanded and currently active.
        /// </summary>
        /// <value>
        /// <c>true</c> when pitch roll compensation should be active,<c>false</c> otherwise.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;UsePitchRollCompensation>
        /// </remarks>
        [XmlElement("UsePitchRollCompensation")]
        public bool UsePitchRollCompensation { get; set; }

        /// <summary>
        /// Gets or sets the minimum view size meters.
        /// </summary>
        /// <value>
        /// The minimum view size meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;MinViewSizeMeters>
        /// </remarks>
        [XmlElement("MinViewSizeMeters")]
        public double MinViewSizeMeters { get; set; }

        /// <summary>
        /// Gets or sets the view size margin meters.
        /// </summary>
        /// <value>
        /// The view size margin meters.
        /// </value>
        /// <remarks>
        /// Deserializes to and from XML element &lt;ViewSizeMarginMeters>
        /// </remarks>
        [XmlElement("ViewSizeMarginMeters")]
        public double ViewSizeMarginMeters { get; set; }
    }
}
