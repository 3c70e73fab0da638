/*
 * Bit flags for device security: ForceDigest and ForceHttps can be combined into 3, and each flag
 * maps to lower-case XML text.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Network
{
    [Flags]
    public enum SecurityFlags
    {
        [XmlEnum(Name="none")]
        None = 0,
        [XmlEnum(Name="forceDigest")]
        ForceDigest = 1,
        [XmlEnum(Name="forceHttps")]
        ForceHttps = 2,
    }
}
