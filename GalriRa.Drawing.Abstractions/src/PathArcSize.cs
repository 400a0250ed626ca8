/*
 * Selects the Large or Small arc option when drawing path arcs.
 */
namespace GalriRa.Drawing
{
    public enum PathArcSize
    {
        Large,
        Small
    }
}
