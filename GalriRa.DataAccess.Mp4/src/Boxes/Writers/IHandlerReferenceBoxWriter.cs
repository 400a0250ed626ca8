/*
 * Writes a handler reference box for a handler type, with an optional name.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IHandlerReferenceBoxWriter
	{
		void Write(string handlerType, IStreamWriter streamWriter, string name = null);
	}
}
