/*
 * Declares an empty class; PTZStatus stores its time as a DateTime instead.
 */
namespace Telvonex.RadarTracker.Metadata.Ptz
{
    public class UtcTime
    {
    }
}
