/*
 * Writes chunk offset boxes and exposes an OffsetToSubtract value.
 */
namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IChunkOffsetBoxWriter : IFullBoxWriter<ChunkOffsetBox>
	{
		uint OffsetToSubtract { get; }
	}
}
