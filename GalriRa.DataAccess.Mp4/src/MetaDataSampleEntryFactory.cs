/*
 * Builds a metadata sample entry from its data reference index alone.
 */
namespace GalriRa.DataAccess.Mp4
{
	public delegate IMetaDataSampleEntry MetaDataSampleEntryFactory(ushort dataReferenceIndex);
}
