namespace Telvonex.RadarTracker.Radar.EmbeddedTracking
{
    /// <summary>
    /// Supported HTTP operations
    /// </summary>
    public enum Verb 
    {
        /// <summary>
        /// Get reads a setting; Set writes one.
        /// </summary>
        Get,
        Set
    }
}
