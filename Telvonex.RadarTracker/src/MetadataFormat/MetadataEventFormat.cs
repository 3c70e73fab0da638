namespace Telvonex.RadarTracker.MetadataFormat
{
    using Telvonex.RadarTracker.MetadataFormat.Analytics;
    using Telvonex.RadarTracker.MetadataFormat.Events;
    using Telvonex.RadarTracker.MetadataFormat.Ptz;

    /// <summary>
    /// Contains a metadata event
    /// <remarks>It contains information about <see cref="MetadataMessageType"/></remarks>
    /// <remarks>Optionally it also contains <see cref="Frame"/>, <see cref="EventMessage"/> and <see cref="PtzMessage"/> information <br/> </remarks>
    /// </summary>
    public class MetadataEventFormat
    {
        /// <summary>
        /// Gets or sets the <see cref="MetadataMessageType"/>
        /// </summary>
        public MetadataMessageType MessageType { get; set; }

        /// <summary>
        /// Gets or sets the frame information
        /// <remarks> It can be either <see cref="FrameData"/> or one of the other two</remarks> 
        /// </summary>
        public FrameData Frame { get; set; }

        /// <summary>
        /// Gets or sets the event information
        /// <remarks> It can be either <see cref="EventMessage"/> or one of the other two</remarks> 
        /// </summary>
        public EventMessage EventMessage { get; set; }

        /// <summary>
        /// Gets or sets the ptz information
        /// <remarks> It can be either <see cref="PtzMessage"/> or one of the other two</remarks> 
        /// </summary>
        public PtzMessage PtzMessage { get; set; }
    }
}
