namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IMovieHeaderBoxReader : IFullBoxReader<MovieHeaderBox>
	{
	}
}
