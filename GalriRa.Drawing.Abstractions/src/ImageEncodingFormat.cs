/*
 * Output formats taken by IBitmap.Save and IBitmap.Encode, together with a quality value.
 */
namespace GalriRa.Drawing
{
    public enum ImageEncodingFormat
    {
        JPEG,
        PNG,
        BMP,
    }
}
