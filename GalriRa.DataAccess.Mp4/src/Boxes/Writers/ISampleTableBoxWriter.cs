namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ISampleTableBoxWriter<T> : IBoxWriter<SampleTableBox<T>> where T : ISampleEntry
	{
	}
}
