/*
 * Serialises one bit field as its partial tag, its mask, its default entry, a one-byte entry count
 * and then the entries. The default and listed entries go through the same entry writer, so they
 * share one layout.
 */
using GalriRa.Mp4.v5.Telemetry;

using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BitFieldWriter : IBitFieldWriter
    {
        private readonly INumberValueWriter m_numberValueWriter;
        private readonly IBitFieldEntryWriter m_bitFieldEntryWriter;

        public BitFieldWriter(INumberValueWriter numberValueWriter, IBitFieldEntryWriter bitFieldEntryWriter)
        {
            m_numberValueWriter = numberValueWriter ?? throw new ArgumentNullException(nameof(numberValueWriter));
            m_bitFieldEntryWriter = bitFieldEntryWriter ?? throw new ArgumentNullException(nameof(bitFieldEntryWriter));
        }

        public void Write(IBitField bitField, IStreamWriter streamWriter)
        {
            if(bitField is null)
            {
                throw new ArgumentNullException(nameof(bitField));
            }

            if(streamWriter is null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            streamWriter.WriteNullTerminatedUtf8String(bitField.PartialTag);
            m_numberValueWriter.Write(bitField.Mask, streamWriter);
            // The default entry is written outside the counted list, so it is not included in the
            // count byte that follows.
            m_bitFieldEntryWriter.Write(bitField.DefaultEntry, streamWriter);

            // The count comes before the entries so they can be read back one by one.
            streamWriter.WriteByte((byte) bitField.Entries.Count);

            foreach(var bitFieldEntry in bitField.Entries)
            {
                m_bitFieldEntryWriter.Write(bitFieldEntry, streamWriter);
            }
        }
    }
}
