namespace Telvonex.RadarTracker.MetadataFormat.Ptz
{
    /// <summary>
    /// Base class for a value that will indicate if the data was present
    /// </summary>
    public abstract class HasValue
    {
        /// <summary>
        /// Gets or sets if the device included the property in the message.
        /// Will be used determine if the value should be strictly evaluated or not,
        /// otherwise the value might not be correct and can be ignored 
        /// in respective issue determination.
        /// </summary>
        public bool HasValueFromDevice { get; set; } = true;
    }
}
