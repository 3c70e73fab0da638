/*
 * Converts between metadata XML and the MetadataStream object graph. Read deserializes from a text
 * reader and Write serializes to a byte stream, and each call builds its own XmlSerializer for the
 * MetadataStream type.
 */
using System.IO;
using System.Xml.Serialization;
using Telvonex.RadarTracker.Metadata;

namespace Telvonex.RadarTracker.Metadata
{
    internal sealed class MetadataReader : IMetadataReader
    {
        public MetadataStream Read(TextReader textReader)
        {
            var serializer = new XmlSerializer(typeof(MetadataStream));
            return (MetadataStream)serializer.Deserialize(textReader);
        }

        public void Write(Stream stream, MetadataStream metadataStream)
        {
            var serializer = new XmlSerializer(typeof(MetadataStream));
            serializer.Serialize(stream, metadataStream);
        }
    }
}
