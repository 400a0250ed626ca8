/*
 * Writes the body of a pixel aspect ratio box, which is a plain box without version or flags. It
 * writes the horizontal spacing, then the vertical spacing, each as a 32-bit unsigned value.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class PixelAspectRatioBoxWriter
    : BoxWriter<PixelAspectRatioBox>, IPixelAspectRatioBoxWriter
{
    public PixelAspectRatioBoxWriter(IStandardHeaderWriter standardHeaderWriter)
        : base(standardHeaderWriter)
    {
    }

    protected override void WriteBox(
        [ValidatedNotNull]IStreamWriter streamWriter,
        [ValidatedNotNull]PixelAspectRatioBox box)
    {
        streamWriter.WriteUnsignedInt(box.HSpacing);
        streamWriter.WriteUnsignedInt(box.VSpacing);
    }
}
