namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ISampleDescriptionBoxWriter<T> : IFullBoxWriter<SampleDescriptionBox<T>> where T : ISampleEntry
	{
	}
}
