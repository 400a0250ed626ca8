/*
 * Writes a clean aperture box body as eight 32-bit unsigned values, with no version or flags
 * fields.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class CleanApertureBoxWriter : BoxWriter<CleanApertureBox>, ICleanApertureBoxWriter
{
    public CleanApertureBoxWriter(IStandardHeaderWriter standardHeaderWriter) :
        base(standardHeaderWriter)
    { }

    /// <summary>
    /// Values are numerator/denominator pairs in fixed order (width, height, horizontal offset,
    /// vertical offset), giving a 32-byte body and a 40-byte box.
    /// </summary>
    protected override void WriteBox(IStreamWriter streamWriter, CleanApertureBox box)
    {
        streamWriter.WriteUnsignedInt(box.CleanApertureWidthN);
        streamWriter.WriteUnsignedInt(box.CleanApertureWidthD);
        streamWriter.WriteUnsignedInt(box.CleanApertureHeightN);
        streamWriter.WriteUnsignedInt(box.CleanApertureHeightD);
        streamWriter.WriteUnsignedInt(box.HorizOffN);
        streamWriter.WriteUnsignedInt(box.HorizOffD);
        streamWriter.WriteUnsignedInt(box.VertOffN);
        streamWriter.WriteUnsignedInt(box.VertOffD);
    }
}
