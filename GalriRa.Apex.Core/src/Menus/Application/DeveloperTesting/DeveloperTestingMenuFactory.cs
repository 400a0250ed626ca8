/*
 * Factory delegate creating the developer testing menu for the given menu bar provider.
 */
using GalriRa.Apex.Core.Controls;

namespace GalriRa.Apex.Core.Menus.Application.DeveloperTesting;

public delegate IDeveloperTestingMenu DeveloperTestingMenuFactory(IMenuBarProvider menuBarProvider);
