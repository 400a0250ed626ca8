/*
 * Delegates that create a bitmap from a size, from a pixel buffer address with an encoding, or
 * from encoded bytes.
 */
namespace GalriRa.Drawing
{
    public delegate IBitmap BitmapFactory(int width, int height);

    public delegate IBitmap BitmapFromBufferFactory(int width, int height, ColorEncoding colorEncoding, nint pixelBuffer);

    public delegate IBitmap BitmapFromBytesFactory(byte[] data);
}
