/*
 * Winding direction, clockwise or counter-clockwise, for path shapes.
 */
namespace GalriRa.Drawing
{
    public enum PathDirection
    {
        Clockwise,
        CounterClockwise
    }
}
