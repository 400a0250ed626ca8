/*
 * Writes the fields that start a sample entry: six reserved zero bytes, then the data reference
 * index. The derived writers here call this first and then append their own fields.
 */
using System;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
    public abstract class SampleEntryWriter : ISampleEntryWriter<ISampleEntry>
    {
        private static readonly byte[] s_reservedBytes = new byte[6];

        public void Write(ISampleEntry sampleEntry, IStreamWriter streamWriter)
        {
            if (sampleEntry == null)
            {
                throw new ArgumentNullException(nameof(sampleEntry));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            streamWriter.WriteRawBytes(s_reservedBytes);

            streamWriter.WriteUnsignedShort(sampleEntry.DataReferenceIndex);
        }
    }
}
