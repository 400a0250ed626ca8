/*
 * Lists the popup animations: zoom, fade, four slide directions, or None.
 */
namespace GalriRa.UI.Abstraction.Enums
{
    public enum PopupAnimationMode
    {
        Zoom,
        Fade,
        SlideFromTop,
        SlideFromRight,
        SlideFromBottom,
        SlideFromLeft,
        None
    }
}
