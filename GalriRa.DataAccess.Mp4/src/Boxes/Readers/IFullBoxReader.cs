/*
 * Reads a typed full box located by its previously parsed metadata.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IFullBoxReader<TFullBox> where TFullBox : FullBox
	{
		TFullBox Read(BoxMetadata boxMetadata, IStreamReader streamReader);
	}
}
