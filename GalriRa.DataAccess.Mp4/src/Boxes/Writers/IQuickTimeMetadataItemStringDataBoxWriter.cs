/*
 * Writes one string metadata value as a data box.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IQuickTimeMetadataItemStringDataBoxWriter
	{
		void Write(string value, IStreamWriter streamWriter);
	}
}
