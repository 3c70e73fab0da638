namespace Telvonex.RadarTracker.MetadataFormat.Ptz
{
    using System;

    /// <summary>
    /// Contains information about a Ptz Message.
    /// The message contains information about the possition and the <see cref="MoveStatus"/>.
    /// <br/><br/>
    /// Pan and tilt can be found in the <see cref="PanTiltPosition"/> and also the <see cref="MoveStatus"/> for <see cref="PanTiltStatus"/>.
    /// Zoom can be found in the <see cref="ZoomPosition"/> and also the <see cref="MoveStatus"/> for <see cref="ZoomStatus"/>.
    /// The status might not be existent on all devices, in such cases the status can be determined by looking at the
    /// <see cref="PanTiltPosition"/> or the <see cref="ZoomPosition"/> is changing.
    /// </summary>
    public class PtzMessage
    {
        /// <summary>
        /// Gets or sets the UtcTime for the position and status
        /// </summary>
        public DateTime UtcTime { get; set; }

        /// <summary>
        /// Gets or sets the PanTilt position of the PTZ
        /// </summary>
        public Vector2D PanTiltPosition { get; set; }

        /// <summary>
        /// Gets or sets the zoom position of the PTZ
        /// </summary>
        public Vector1D ZoomPosition { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="MoveStatus"/> for pan and tilt, may not be present on all devices.
        /// In such cases the status can be determined by looking at the <see cref="PanTiltPosition"/> is changing.
        /// </summary>
        public MoveStatus? PanTiltStatus { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="MoveStatus"/> for zoom
        /// In such cases the status can be determined by looking at the <see cref="ZoomPosition"/> is changing.
        /// </summary>
        public MoveStatus? ZoomStatus { get; set; }
    }
}
