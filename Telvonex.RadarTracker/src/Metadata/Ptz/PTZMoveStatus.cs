/*
 * Holds separate nullable move states for pan-tilt and zoom.
 */
namespace Telvonex.RadarTracker.Metadata.Ptz
{
    public class PTZMoveStatus
    {
        public MoveStatus? PanTilt { get; set; }

        public MoveStatus? Zoom { get; set; }
    }
}
