namespace GalriRa.DataAccess.Mp4
{
	public interface IMetaDataSampleEntry : ISampleEntry
	{
	}
}
