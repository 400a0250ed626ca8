/*
 * Alignment choices for ITextStyle.HorizontalTextAlignment: left, centred or right.
 */
namespace GalriRa.Drawing
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
    }
}
