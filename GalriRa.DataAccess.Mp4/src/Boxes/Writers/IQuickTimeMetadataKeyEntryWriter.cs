/*
 * Writes a single key entry for the metadata keys box.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IQuickTimeMetadataKeyEntryWriter
	{
		void Write(string key, IStreamWriter streamWriter);
	}
}
