/*
 * Control that can scroll its currently selected item into view.
 */
namespace GalriRa.UI.Scrolling
{
    public interface IScrollToSelected
    {
        void ScrollToSelectedItem();
    }
}
