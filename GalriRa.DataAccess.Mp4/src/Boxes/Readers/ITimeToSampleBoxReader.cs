namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface ITimeToSampleBoxReader : IFullBoxReader<TimeToSampleBox>
	{
	}
}
