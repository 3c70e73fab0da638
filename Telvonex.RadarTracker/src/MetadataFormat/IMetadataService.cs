/*
 * Parses a metadata message into a MetadataEventFormat, returning false on failure with the result
 * as an out value, and lists the three message kinds.
 */
namespace Telvonex.RadarTracker.MetadataFormat
{
    public interface IMetadataService
    {
        bool TryGetMetadataEventFormat(string metadataMessage, out MetadataEventFormat metadataEventFormat);
    }

    /// <remarks/>
    public enum MetadataMessageType
    {
        /// <remarks/>
        PtzMessage,

        /// <remarks/>
        EventMessage,

        /// <remarks/>
        AnalyticsMessage,
    }
}
