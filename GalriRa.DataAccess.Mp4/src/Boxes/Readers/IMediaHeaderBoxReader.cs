namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IMediaHeaderBoxReader : IFullBoxReader<MediaHeaderBox>
	{
	}
}
