using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Ptz
{
    /// <summary>
    /// Represents the status of a PTZ move operation.
    /// </summary>
    public enum MoveStatus
    {
        /// <summary>
        /// XML uses upper-case names, for example "MOVING" maps to Moving.
        /// </summary>
        [XmlEnum(Name = "IDLE")]
        Idle,
        [XmlEnum(Name = "MOVING")]
        Moving,
        [XmlEnum(Name = "UNKNOWN")]
        Unknown
    }
}
