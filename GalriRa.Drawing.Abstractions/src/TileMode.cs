/*
 * How gradients fill beyond their ends; several canvas overloads default to Clamp.
 */
namespace GalriRa.Drawing
{
    public enum TileMode
    {
        Clamp,
        Decal,
        Mirror,
        Repeat,
    }
}
