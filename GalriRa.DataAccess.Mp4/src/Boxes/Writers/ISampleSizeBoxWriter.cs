namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ISampleSizeBoxWriter : IFullBoxWriter<SampleSizeBox>
	{
	}
}
