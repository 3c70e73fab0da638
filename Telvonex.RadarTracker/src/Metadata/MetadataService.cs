/*
 * Converts MetadataStream objects to and from XML with XmlSerializer, building a new serializer on
 * each call; the caller supplies the stream and keeps it open.
 */
using System.IO;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Metadata
{
    public class MetadataService : IMetadataService
    {
        public MetadataStream Read(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MetadataStream));
            // Malformed XML makes Deserialize throw InvalidOperationException, which propagates to
            // the caller.
            return (MetadataStream)serializer.Deserialize(stream);
        }

        public void Write(Stream stream, MetadataStream metadataStream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MetadataStream));
            serializer.Serialize(stream, metadataStream);
        }
    }
}
