/*
 * Factory delegate for the help menu, whose one operation opens the About dialog asynchronously.
 */
using System.Threading.Tasks;
using GalriRa.Apex.Core.Controls;

namespace GalriRa.Apex.Core.Menus.Application.Help;

public delegate IHelpMenu HelpMenuFactory(IMenuBarProvider menuBarProvider);

public interface IHelpMenu
{
    Task OpenAboutDialogAsync();
}
