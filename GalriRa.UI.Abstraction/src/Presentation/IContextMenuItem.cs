/*
 * Context menu item; its Title and Command re-declare those of IMenuItem.
 */
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
    public interface IContextMenuItem
        : IMenuItem
    {
        string Title { get; }

        ICommand Command { get; }
    }
}
