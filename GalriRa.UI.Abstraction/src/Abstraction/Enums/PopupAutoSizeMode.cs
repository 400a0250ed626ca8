/*
 * Selects which popup dimensions auto-size: none, width, height, or both.
 */
namespace GalriRa.UI.Abstraction.Enums
{
    public enum PopupAutoSizeMode
    {
        None,
        Width,
        Height,
        Both
    }
}
