/*
 * Builds the Options root menu and lets the injected factory add the unit scheme submenu to it.
 * The root is registered with the shared menu bar only after that.
 */
using Microsoft.Maui.Controls;

using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Resources;

namespace GalriRa.Apex.Core.Menus.Application.Options;

public class OptionsMenu : IOptionsMenu
{
    public OptionsMenu(
        IMenuBarProvider menuBarProvider,
        UnitSchemeTagOptionMenuFactory unitSchemeTagOptionMenuFactory)
    {
        var optionsRootMenuElement =
            new MenuBarItem
            {
                Text = Strings.MenuBar_Options
            };

        unitSchemeTagOptionMenuFactory(optionsRootMenuElement);

        menuBarProvider.MenuBarItems.Add(optionsRootMenuElement);
    }
}
