namespace Telvonex.RadarTracker.MetadataFormat.Ptz
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A vector that represents on position in 2 dimensions. Optionally it also includes information about the space it exists in.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Public API")]
    public class Vector2D : HasValue
    {
        /// <summary>
        /// Gets or sets the horizontal angle of the device
        /// </summary>
        public double X { get; set; }
        
        /// <summary>
        /// Gets or sets the vertical angle of the device
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets to which space this vector exist.
        /// </summary>
        public string Space { get; set; }
    }
}
