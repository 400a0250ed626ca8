/*
 * Lists the pixel layouts a bitmap can report; GetBytesPerPixel maps each to a byte size, and
 * Unknown to -1.
 */
namespace GalriRa.Drawing
{
    public enum ColorEncoding
    {
        Unknown,
        Alpha8,
        AlphaF16,
        ARGB4444,
        BGRA8888,
        Gray8,
        RG1616,
        RGB101010x,
        RGB565,
        RGB888x,
        RGBA1010102,
        RGBA8888,
        RGBAF16,
        RGBAF16Clamped,
        RGBAF32,
    }
}
