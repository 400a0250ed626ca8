/*
 * Metadata sample entry that adds nothing to the base reference index.
 */
namespace GalriRa.DataAccess.Mp4
{
    public class MetaDataSampleEntry : SampleEntry, IMetaDataSampleEntry
    {
        public MetaDataSampleEntry(ushort dataReferenceIndex) : base(dataReferenceIndex)
        {
        }
    }
}
