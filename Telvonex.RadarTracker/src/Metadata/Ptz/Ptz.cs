/*
 * Position and movement types that XmlSerializer maps from the PTZ part of metadata XML. A
 * PtzStream wraps one status, and a Position pairs a two-axis PanTilt vector with a one-axis Zoom
 * vector. Each vector carries its coordinates and a space string as XML attributes.
 */
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Ptz
{
    [XmlType("Position")]
    public class Position
    {
        [XmlElement("PanTilt")]
        public Vector2D PanTilt { get; set; }

        [XmlElement("Zoom")]
        public Vector1D Zoom { get; set; }
    }

    [XmlType("PTZMoveStatus")]
    public class PtzMoveStatus
    {
        /// <summary>
        /// Nullable, so a missing PanTilt or Zoom element reads as null instead of the type's
        /// default value.
        /// </summary>
        [XmlElement("PanTilt")]
        public MoveStatus? PanTilt { get; set; }

        [XmlElement("Zoom")]
        public MoveStatus? Zoom { get; set; }
    }

    public class Vector1D
    {
        [XmlAttribute(AttributeName = "x")]
        public double X { get; set; }

        [XmlAttribute(AttributeName = "space")]
        public string Space { get; set; }
    }

    public class Vector2D
    {
        [XmlAttribute(AttributeName = "x")]
        public double X { get; set; }

        [XmlAttribute(AttributeName = "y")]
        public double Y { get; set; }

        [XmlAttribute(AttributeName = "space")]
        public string Space { get; set; }
    }

    [XmlType("PTZStream")]
    public class PtzStream
    {
        [XmlElement("PTZStatus")]
        public PtzStatus PtzStatus { get; set; }
    }
}
