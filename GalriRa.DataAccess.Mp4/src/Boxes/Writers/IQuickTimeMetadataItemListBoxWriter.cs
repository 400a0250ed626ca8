/*
 * Writes the item list box from a sequence of metadata value strings.
 */
using Qualefen.IO;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IQuickTimeMetadataItemListBoxWriter
	{
		void Write(IEnumerable<string> metadataValues, IStreamWriter streamWriter);
	}
}
