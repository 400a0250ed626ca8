/*
 * Writes one metadata item that pairs a numeric key with a string value.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IQuickTimeMetadataIdBoxWriter
	{
		void Write(uint key, string value, IStreamWriter streamWriter);
	}
}
