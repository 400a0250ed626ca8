/*
 * Factory delegate creating the options menu for the given menu bar provider.
 */
using GalriRa.Apex.Core.Controls;

namespace GalriRa.Apex.Core.Menus.Application.Options;

public delegate IOptionsMenu OptionsMenuFactory(IMenuBarProvider menuBarProvider);
