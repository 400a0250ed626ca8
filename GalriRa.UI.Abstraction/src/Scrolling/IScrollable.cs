/*
 * Scrolls to an item at a given position, animated by default.
 */
namespace GalriRa.UI.Scrolling
{
    public interface IScrollable
    {
        void ScrollTo(object item, ScrollToPosition scrollToPosition, bool animate = true);
    }
}
