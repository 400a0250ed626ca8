/*
 * Writes a metadata box from a map of key strings to string values.
 */
using Qualefen.IO;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IQuickTimeMetadataBoxWriter
	{
		void Write(IReadOnlyDictionary<string, string> metadata, IStreamWriter streamWriter);
	}
}
