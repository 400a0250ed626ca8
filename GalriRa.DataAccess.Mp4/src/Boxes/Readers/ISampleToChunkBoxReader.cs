namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface ISampleToChunkBoxReader : IFullBoxReader<SampleToChunkBox>
	{
	}
}
