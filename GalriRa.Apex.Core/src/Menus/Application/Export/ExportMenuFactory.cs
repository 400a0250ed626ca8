/*
 * Factory delegate creating the export menu for the given menu bar provider.
 */
using GalriRa.Apex.Core.Controls;

namespace GalriRa.Apex.Core.Menus.Application.Export;

public delegate IExportMenu ExportMenuFactory(IMenuBarProvider menuBarProvider);
