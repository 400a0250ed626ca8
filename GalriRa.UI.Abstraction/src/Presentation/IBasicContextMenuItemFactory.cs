/*
 * Creates context menu items from a title and a sync or async action that receives the item.
 */
using System;
using System.Threading.Tasks;

namespace GalriRa.UI.Presentation
{
    public interface IBasicContextMenuItemFactory
    {
        IBasicContextMenuItem Create(string title, Action<IContextMenuItem> execute);

        IBasicContextMenuItem Create(string title, Func<IContextMenuItem, Task> execute);
    }
}
