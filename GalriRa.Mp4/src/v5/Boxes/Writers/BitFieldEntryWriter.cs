/*
 * Serialises one bit field entry as its partial tag, written as a null-terminated UTF-8 string,
 * followed by its boxed value in the layout the number value writer uses.
 */
using GalriRa.Mp4.v5.Telemetry;

using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BitFieldEntryWriter : IBitFieldEntryWriter
    {
        private readonly INumberValueWriter m_numberValueWriter;

        public BitFieldEntryWriter(INumberValueWriter numberValueWriter)
        {
            m_numberValueWriter = numberValueWriter ?? throw new ArgumentNullException(nameof(numberValueWriter));
        }

        public void Write(IBitFieldEntry bitFieldEntry, IStreamWriter streamWriter)
        {
            if(bitFieldEntry is null)
            {
                throw new ArgumentNullException(nameof(bitFieldEntry));
            }

            if(streamWriter is null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            // The terminating null marks where the tag ends, so the value that follows needs no
            // length prefix.
            streamWriter.WriteNullTerminatedUtf8String(bitFieldEntry.PartialTag);
            m_numberValueWriter.Write(bitFieldEntry.BoxedValue, streamWriter);
        }
    }
}
