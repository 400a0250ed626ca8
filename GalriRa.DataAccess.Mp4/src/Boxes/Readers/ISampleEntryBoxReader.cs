/*
 * Reads a typed sample entry box located by its previously parsed metadata.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface ISampleEntryBoxReader<T> where T : SampleEntryBox
	{
		T Read(BoxMetadata boxMetadata, IStreamReader streamReader);
	}
}
