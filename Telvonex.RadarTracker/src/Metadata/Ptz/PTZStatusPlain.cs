/*
 * PTZ status snapshot: a UTC timestamp, a Position and the move states.
 */
using System;

namespace Telvonex.RadarTracker.Metadata.Ptz
{
    public class PTZStatus
    {
        public DateTime UtcTime { get; set; }

        public Position Position { get; set; }

        public PTZMoveStatus MoveStatus { get; set; }
    }
}
