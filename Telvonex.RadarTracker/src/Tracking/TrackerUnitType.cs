using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// The kind of unit that can track objects. (Radar or Camera)
    /// </summary>
    [Serializable]
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public enum TrackerUnitType
    {
        /// <summary>
        /// Unknown is the zero value, so an unset type reads as Unknown.
        /// </summary>
        Unknown,
        Radar,
        Camera,
        FusedUnit
    }

    /// <summary>
    /// Object classes that should be tracked.
    /// </summary>
    public enum ObjectClassFilter
    {
        /// <summary>
        /// XmlEnum names match the member names.
        /// </summary>
        [XmlEnum(Name = "Human")]
        Human,
        [XmlEnum(Name = "Vehicle")]
        Vehicle,
        [XmlEnum(Name = "Unidentified")]
        Unidentified
    }
}
