/*
 * Contract for reading a MetadataStream from a Stream and writing one to a Stream.
 */
using System.IO;

namespace Telvonex.RadarTracker.Metadata
{
    public interface IMetadataService
    {
        MetadataStream Read(Stream stream);

        void Write(Stream stream, MetadataStream metadataStream);
    }
}
