/*
 * Eight orientation values; Default aliases TopLeft, so both have value 0.
 */
namespace GalriRa.Drawing
{
    public enum ImageOrigin
    {
        TopLeft,
        Default = TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
        LeftTop,
        RightTop,
        RightBottom,
        LeftBottom
    }
}
