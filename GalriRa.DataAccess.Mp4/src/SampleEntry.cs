/*
 * Base for the sample entry types, keeping the data reference index passed to it.
 */
namespace GalriRa.DataAccess.Mp4
{
    public abstract class SampleEntry : ISampleEntry
    {
        protected SampleEntry(ushort dataReferenceIndex)
        {
            DataReferenceIndex = dataReferenceIndex;
        }

        public ushort DataReferenceIndex { get; }
    }
}
