/*
 * Factory delegate creating the file menu for the given menu bar provider.
 */
using GalriRa.Apex.Core.Controls;

namespace GalriRa.Apex.Core.Menus.Application.File;

public delegate IFileMenu FileMenuFactory(IMenuBarProvider menuBarProvider);
