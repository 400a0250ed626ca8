/*
 * Reads sibling boxes up to an absolute end offset into one collection.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface IBoxMetadataCollectionReader
	{
		IBoxMetadataCollection Read(IBoxMetadataReader boxReader, IStreamReader reader, long end);
	}
}
