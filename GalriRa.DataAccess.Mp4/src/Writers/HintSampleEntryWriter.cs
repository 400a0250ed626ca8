/*
 * Writes a hint sample entry as the shared base fields followed by its data bytes, one byte at a
 * time.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
    public class HintSampleEntryWriter : SampleEntryWriter, IHintSampleEntryWriter
    {
        public new void Write(IHintSampleEntry sampleEntry, IStreamWriter streamWriter)
        {
            base.Write(sampleEntry, streamWriter);

            foreach (var dataByte in sampleEntry.Data)
            {
                streamWriter.WriteByte(dataByte);
            }
        }
    }
}
