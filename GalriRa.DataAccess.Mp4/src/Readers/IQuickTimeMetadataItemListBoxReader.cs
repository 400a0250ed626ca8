/*
 * Reads the string values in an item list box, keyed by a 32-bit number, using the box's
 * previously parsed metadata.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Readers
{
	public interface IQuickTimeMetadataItemListBoxReader
	{
		IReadOnlyDictionary<uint, string> ReadStringValues(BoxMetadata metadataItemListBoxMetadata, IStreamReader streamReader);
	}
}
