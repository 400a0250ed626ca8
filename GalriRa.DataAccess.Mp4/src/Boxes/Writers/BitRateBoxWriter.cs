/*
 * Writes a bit rate box body as three 32-bit unsigned values after the header that the base class
 * fills in.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class BitRateBoxWriter : BoxWriter<BitRateBox>, IBitRateBoxWriter
{
    public BitRateBoxWriter(IStandardHeaderWriter standardHeaderWriter) : base(standardHeaderWriter) { }

    /// <summary>
    /// Field order is buffer size, max rate, then average rate; the 12-byte body makes a 20-byte
    /// box.
    /// </summary>
    protected override void WriteBox(IStreamWriter streamWriter, BitRateBox box)
    {
        streamWriter.WriteUnsignedInt(box.BufferSizeDB);
        streamWriter.WriteUnsignedInt(box.MaxBitRate);
        streamWriter.WriteUnsignedInt(box.AvgBitRate);
    }
}
