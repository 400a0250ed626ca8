/*
 * Writes a text metadata sample entry: the base fields, then the content encoding and MIME format
 * as null-terminated UTF-8 strings, then the bit rate box through the injected writer.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
    public class TextMetaDataSampleEntryWriter : SampleEntryWriter, ITextMetaDataSampleEntryWriter
    {
        private readonly IBitRateBoxWriter m_bitRateBoxWriter;

        public TextMetaDataSampleEntryWriter(IBitRateBoxWriter bitRateBoxWriter)
        {
            m_bitRateBoxWriter = bitRateBoxWriter ?? throw new System.ArgumentNullException(nameof(bitRateBoxWriter));
        }

        /// <summary>
        /// Hides the base Write with new. The two strings have no length prefix, so each one ends
        /// at its null terminator.
        /// </summary>
        public new void Write(ITextMetaDataSampleEntry sampleEntry, IStreamWriter streamWriter)
        {
            base.Write(sampleEntry, streamWriter);

            streamWriter.WriteNullTerminatedUtf8String(sampleEntry.ContentEncoding);
            streamWriter.WriteNullTerminatedUtf8String(sampleEntry.MimeFormat);

            m_bitRateBoxWriter.Write(streamWriter, sampleEntry.BitRate);
        }
    }
}
