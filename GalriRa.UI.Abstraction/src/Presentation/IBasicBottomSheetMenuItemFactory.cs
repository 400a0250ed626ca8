/*
 * Creates bottom-sheet menu items from a title, an icon glyph, and either a synchronous or a
 * Task-returning action that receives the item.
 */
using System;
using System.Threading.Tasks;

namespace GalriRa.UI.Presentation
{
    public interface IBasicBottomSheetMenuItemFactory
    {
        IBasicBottomSheetMenuItem Create(
            string title, string iconGlyph, Action<IBottomSheetMenuItem> execute);

        IBasicBottomSheetMenuItem Create(
            string title, string iconGlyph, Func<IBottomSheetMenuItem, Task> execute);
    }
}
