/*
 * Chooses how ClipPath and ClipRect combine a shape; ClipRect defaults to Intersect.
 */
namespace GalriRa.Drawing
{
    public enum ClipOperation
    {
        Intersect,
        Difference,
    }
}
