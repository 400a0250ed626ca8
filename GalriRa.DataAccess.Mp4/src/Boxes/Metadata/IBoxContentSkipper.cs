/*
 * Moves the stream past a box's own fields, so that its children are read next.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface IBoxContentSkipper
	{
		void SkipNonChildContent(IStreamReader reader, long end);
	}
}
