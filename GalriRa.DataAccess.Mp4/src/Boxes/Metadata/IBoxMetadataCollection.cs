/*
 * Writable collection of box metadata, filled by the readers as boxes are parsed.
 */
namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface IBoxMetadataCollection : IReadOnlyBoxMetadataCollection
	{
		void Add(BoxMetadata boxMetadata);
	}
}
