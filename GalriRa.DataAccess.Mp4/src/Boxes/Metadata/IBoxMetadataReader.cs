/*
 * Reads one box with its child structure. The Register overloads add per-code container readers or
 * content skippers that are consulted during later reads.
 */
using Qualefen.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface IBoxMetadataReader
	{
		BoxMetadata Read(
			IStreamReader streamReader,
			CancellationToken cancellationToken = default);

		void Register(string fourCC, IContainerBoxMetadataReader containerBoxMetadataReader);

		void Register(string fourCC, IBoxContentSkipper boxContentSkipper);
	}
}
