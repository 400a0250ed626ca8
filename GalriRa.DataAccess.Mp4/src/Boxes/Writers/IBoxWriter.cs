/*
 * Writes a box of the given type to a stream writer.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IBoxWriter<TBox> where TBox : Box
	{
		void Write(IStreamWriter streamWriter, TBox box);
	}
}
