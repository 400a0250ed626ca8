/*
 * Reads a box header at the stream's current position.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Headers
{
	public interface IBoxHeaderReader
	{
		BoxHeader Read(IStreamReader streamReader);
	}
}
