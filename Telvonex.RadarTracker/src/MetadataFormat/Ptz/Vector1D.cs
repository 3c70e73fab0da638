namespace Telvonex.RadarTracker.MetadataFormat.Ptz
{
    /// <summary>
    /// A vector that represents on position in 1 dimension. Optionally it also includes information about the space it exists in.
    /// </summary>
    public class Vector1D : HasValue
    {
        /// <summary>
        /// Gets or sets the zoom value of the device
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets to which space this vector exist.
        /// </summary>
        public string Space { get; set; }
    }
}
