/*
 * Lists PTZ move states; unlike the Metadata.Ptz MoveStatus, no XML text is mapped.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.MetadataFormat.Ptz
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public enum MoveStatus
    {
        Idle,
        Moving,
        Unknown
    }
}
