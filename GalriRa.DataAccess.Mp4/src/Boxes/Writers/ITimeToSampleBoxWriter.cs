namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ITimeToSampleBoxWriter : IFullBoxWriter<TimeToSampleBox>
	{
	}
}
