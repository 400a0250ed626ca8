/*
 * Writes a full box's version and flags; when they are omitted, version is 0 and flags are null.
 */
using Qualefen.IO;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IFullBoxComponentsWriter
	{
		void Write(IStreamWriter streamWriter, byte version = 0, IReadOnlyCollection<byte> flags = null);
	}
}
