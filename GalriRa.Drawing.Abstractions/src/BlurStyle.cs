/*
 * Names the blur variants requested through IMaskFilterFactory.CreateBlur.
 */
namespace GalriRa.Drawing
{
    public enum BlurStyle
    {
        None,
        Solid,
        Outer,
        Inner
    }
}
