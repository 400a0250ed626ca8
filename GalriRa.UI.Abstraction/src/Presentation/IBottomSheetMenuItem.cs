/*
 * Bottom-sheet menu item that adds an icon glyph; Title and Command re-declare IMenuItem's
 * members.
 */
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
    public interface IBottomSheetMenuItem
        : IMenuItem
    {
        string Title { get; }

        string IconGlyph { get; }

        ICommand Command { get; }
    }
}
