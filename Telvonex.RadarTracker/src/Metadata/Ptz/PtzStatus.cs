/*
 * PTZ status read from UtcTime, Position and MoveStatus elements; MoveStatus starts as an empty
 * instance, so it stays non-null when its element is absent.
 */
namespace Telvonex.RadarTracker.Metadata.Ptz
{
    using System;
    using System.Xml.Serialization;

    [XmlType("PTZStatus")]
    public class PtzStatus
    {
        [XmlElement("UtcTime")]
        public DateTime UtcTime { get; set; }

        [XmlElement("Position")]
        public Position Position { get; set; }

        [XmlElement("MoveStatus")]
        public PtzMoveStatus MoveStatus { get; set; } = new PtzMoveStatus();
    }
}
