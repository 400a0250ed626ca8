/*
 * Common base of all sample entries: the data reference index.
 */
namespace GalriRa.DataAccess.Mp4
{
	public interface ISampleEntry
	{
		ushort DataReferenceIndex { get; }
	}
}
