namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ISampleToChunkBoxWriter : IFullBoxWriter<SampleToChunkBox>
	{
	}
}
