/*
 * Container holding one PTZStatus, which stays null until set.
 */
namespace Telvonex.RadarTracker.Metadata.Ptz
{
    public class PTZStream
    {
        public PTZStatus PTZStatus { get; set; }
    }
}
