/*
 * Reads a metadata value box's content as a string, locating the box by its metadata.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IQuickTimeMetadataItemStringValueBoxReader
	{
		string Read(BoxMetadata metadataValueBoxMetadata, IStreamReader streamReader);
	}
}
