/*
 * Delegate that creates an IRange from its minimum and maximum bounds.
 */
namespace Qualefen.Data
{
    public delegate IRange RangeFactory(double minimum, double maximum);
}
