/*
 * Writes the keys box from an ordered list of metadata key strings.
 */
using Qualefen.IO;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IQuickTimeMetadataItemKeysBoxWriter
	{
		void Write(IReadOnlyList<string> metadataKeys, IStreamWriter streamWriter);
	}
}
