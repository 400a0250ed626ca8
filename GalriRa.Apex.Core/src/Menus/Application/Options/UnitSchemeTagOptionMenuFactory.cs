/*
 * Factory delegate creating the unit scheme tag option menu attached to a given menu bar item.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Menus.Application.Options;

public delegate IUnitSchemeTagOptionMenu UnitSchemeTagOptionMenuFactory(MenuBarItem menuBarItem);
