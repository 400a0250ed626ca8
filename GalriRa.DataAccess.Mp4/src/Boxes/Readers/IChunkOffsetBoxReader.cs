namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IChunkOffsetBoxReader : IFullBoxReader<ChunkOffsetBox>
	{
	}
}
