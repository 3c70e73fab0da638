/*
 * Lists the classification types an analytics object can carry; each XmlEnum attribute fixes the
 * exact text that stands for that member in serialized XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata.Analytics
{
    /// <summary>
    /// Supported Classification Types
    /// </summary>
    public enum ClassType
    {
        [XmlEnum(Name = "Synthetic")]
        Synthetic,

        [XmlEnum(Name = "Animal")]
        Animal,

        [XmlEnum(Name = "Face")]
        Face,

        [XmlEnum(Name = "Human")]
        Human,

        /// <summary>
        /// Only the text Vehical deserializes to this member, which stays separate from Vehicle
        /// even though its Description reads Vehicle.
        /// </summary>
        [XmlEnum(Name = "Vehical")]
        [Description("Vehicle")]
        Vehical,

        [XmlEnum(Name = "Vehicle")]
        Vehicle,
        
        [XmlEnum(Name = "Unknown")]
        Unknown,

        [XmlEnum(Name = "Other")]
        Other
    }
}
