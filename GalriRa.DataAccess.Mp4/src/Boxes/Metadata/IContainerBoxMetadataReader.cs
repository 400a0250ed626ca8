/*
 * Reads the children of a box type with its own child layout, recursing through the supplied box
 * reader.
 */
using Qualefen.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface IContainerBoxMetadataReader
	{
		IBoxMetadataCollection Read(
			IBoxMetadataReader boxReader,
			IStreamReader streamReader,
			CancellationToken cancellationToken = default);
	}
}
