/*
 * Lists the classifications a FrameAnalyticsObject carries; unlike ClassType it has no XmlEnum
 * names and no Unknown member, so XML uses the member names as written.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    /// <summary>
    /// Class representing the classification result.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public enum ClassificationType
    {
        Synthetic,
        Animal,
        Face,
        Human,
        Vehicle,
        Other
    }
}
