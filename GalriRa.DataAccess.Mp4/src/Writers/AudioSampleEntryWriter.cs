/*
 * Serializes an audio sample entry: the shared base fields first, then two reserved words, channel
 * count, sample size, pre-defined and reserved shorts and the sample rate, in that order.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
    public class AudioSampleEntryWriter : SampleEntryWriter, IAudioSampleEntryWriter
    {
        private const uint s_reservedUInt = 0;
        private const ushort s_preDefinedUShort = 0;
        private const ushort s_reservedUShort = 0;

        /// <summary>
        /// Declared with new, so it runs only when the static type is this writer; a call through
        /// the base type writes only the base fields.
        /// </summary>
        public new void Write(IAudioSampleEntry sampleEntry, IStreamWriter streamWriter)
        {
            base.Write(sampleEntry, streamWriter);

            streamWriter.WriteUnsignedInt(s_reservedUInt);
            streamWriter.WriteUnsignedInt(s_reservedUInt);

            streamWriter.WriteUnsignedShort(sampleEntry.ChannelCount);
            streamWriter.WriteUnsignedShort(sampleEntry.SampleSize);
            streamWriter.WriteUnsignedShort(s_preDefinedUShort);
            streamWriter.WriteUnsignedShort(s_reservedUShort);
            // The sample rate is written as the stored 32-bit value, with no conversion.
            streamWriter.WriteUnsignedInt(sampleEntry.SampleRate);
        }
    }
}
