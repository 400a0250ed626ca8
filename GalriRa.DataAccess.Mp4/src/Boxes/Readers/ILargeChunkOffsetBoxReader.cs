namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface ILargeChunkOffsetBoxReader : IFullBoxReader<LargeChunkOffsetBox>
	{
	}
}
