/*
 * Where a scrolled-to item lands: centred, end, just visible, or start.
 */
namespace GalriRa.UI.Scrolling
{
    public enum ScrollToPosition
    {
        Centred,
        End,
        MakeVisible,
        Start
    }
}
