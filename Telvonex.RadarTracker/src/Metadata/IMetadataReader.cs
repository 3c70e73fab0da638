/*
 * Reads a metadata stream from a text reader and writes one out to a byte stream.
 */
using System.IO;

namespace Telvonex.RadarTracker.Metadata
{
	internal interface IMetadataReader
	{
		MetadataStream Read(TextReader textReader);
		void Write(Stream stream, MetadataStream metadataStream);
	}
}
