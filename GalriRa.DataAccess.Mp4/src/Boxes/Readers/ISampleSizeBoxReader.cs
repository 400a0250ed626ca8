namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface ISampleSizeBoxReader : IFullBoxReader<SampleSizeBox>
	{
	}
}
