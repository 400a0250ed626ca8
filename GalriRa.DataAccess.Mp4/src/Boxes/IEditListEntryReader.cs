/*
 * Reads one edit list entry, given the version of its enclosing box.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes
{
	public interface IEditListEntryReader
	{
		EditListEntry Read(
			IStreamReader reader,
			byte version);
	}
}
