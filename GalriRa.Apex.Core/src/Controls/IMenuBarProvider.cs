/*
 * Exposes the list of menu bar items that the menu factory delegates receive.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Controls;

public interface IMenuBarProvider
{
    IList<MenuBarItem> MenuBarItems { get; }
}
