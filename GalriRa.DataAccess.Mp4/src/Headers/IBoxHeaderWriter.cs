/*
 * Writes one kind of box header and reports that kind and its header size in bytes.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Headers
{
	public interface IBoxHeaderWriter
	{
		BoxHeaderType Supported { get; }
		long SupportedHeaderSize { get; }
		void Write(BoxHeader boxHeader, IStreamWriter streamWriter);
	}
}
