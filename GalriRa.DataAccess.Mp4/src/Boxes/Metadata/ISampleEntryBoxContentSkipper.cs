namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface ISampleEntryBoxContentSkipper : IBoxContentSkipper
	{
	}
}
