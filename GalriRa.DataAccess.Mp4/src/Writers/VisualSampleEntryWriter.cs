/*
 * Serializes a visual sample entry in a fixed field order: base fields, pre-defined and reserved
 * zeros, dimensions, resolutions, a reserved word, frame count, a 32-byte compressor name, depth,
 * a pre-defined -1, then the optional clean aperture and pixel aspect ratio boxes through the
 * injected writers.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
    public class VisualSampleEntryWriter : SampleEntryWriter, IVisualSampleEntryWriter
    {
        private readonly ICleanApertureBoxWriter m_cleanApertureBoxWriter;
        private readonly IPixelAspectRatioBoxWriter m_pixelAspectRatioBoxWriter;
        private const ushort s_preDefinedUShort = 0;
        private const ushort s_reservedUShort = 0;
        private const uint s_preDefinedUInt = 0;
        private const uint s_reservedUInt = 0;
        /// <summary>
        /// The only non-zero constant; it is written as a signed 16-bit value, so both of its bytes
        /// are all ones.
        /// </summary>
        private const short s_preDefinedShort = -1;

        public VisualSampleEntryWriter(ICleanApertureBoxWriter cleanApertureBoxWriter, IPixelAspectRatioBoxWriter pixelAspectRatioBoxWriter)
        {
            m_cleanApertureBoxWriter = cleanApertureBoxWriter ?? throw new System.ArgumentNullException(nameof(cleanApertureBoxWriter));
            m_pixelAspectRatioBoxWriter = pixelAspectRatioBoxWriter ?? throw new System.ArgumentNullException(nameof(pixelAspectRatioBoxWriter));
        }

        public new void Write(IVisualSampleEntry sampleEntry, IStreamWriter streamWriter)
        {
            base.Write(sampleEntry, streamWriter);

            // Two 16-bit zero fields and three 32-bit zero fields come before the width, and their
            // count sets the offset of every later field.
            streamWriter.WriteUnsignedShort(s_preDefinedUShort);
            streamWriter.WriteUnsignedShort(s_reservedUShort);

            streamWriter.WriteUnsignedInt(s_preDefinedUInt);
            streamWriter.WriteUnsignedInt(s_preDefinedUInt);
            streamWriter.WriteUnsignedInt(s_preDefinedUInt);

            streamWriter.WriteUnsignedShort(sampleEntry.Width);
            streamWriter.WriteUnsignedShort(sampleEntry.Height);
            streamWriter.WriteUnsignedInt(sampleEntry.HorizontalResolution);
            streamWriter.WriteUnsignedInt(sampleEntry.VerticalResolution);
            streamWriter.WriteUnsignedInt(s_reservedUInt);
            streamWriter.WriteUnsignedShort(sampleEntry.FrameCount);
            // The compressor name is written as a fixed 32-byte field: a length byte, then the
            // name, padded with zeros.
            WriteCompressorName(streamWriter, sampleEntry.CompressorName);
            streamWriter.WriteUnsignedShort(sampleEntry.Depth);
            streamWriter.WriteShort(s_preDefinedShort);

            // Both box writers are called even when the entry holds no box, and they are passed
            // the null value as it is.
            m_cleanApertureBoxWriter.Write(streamWriter, sampleEntry.CleanAperture);
            m_pixelAspectRatioBoxWriter.Write(streamWriter, sampleEntry.PixelAspectRatio);
        }

        /// <summary>
        /// The length byte holds the UTF-8 byte count, capped at 31 so the name fits after it. For
        /// example, a 10-byte name gives 10, then the name, then 21 zero bytes; longer names are
        /// cut to 31 bytes.
        /// </summary>
        private static void WriteCompressorName(IStreamWriter streamWriter, string compressorName)
        {
            var field = new byte[32];
            var nameBytes = System.Text.Encoding.UTF8.GetBytes(compressorName);
            var length = System.Math.Min(nameBytes.Length, 31);
            field[0] = (byte)length;
            System.Array.Copy(nameBytes, 0, field, 1, length);
            streamWriter.WriteRawBytes(field);
        }
    }
}
