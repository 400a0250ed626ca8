namespace GalriRa.Apex.Core.Menus.Application.DeveloperTesting;

/// <summary>
/// The developer testing menu; it adds itself to the menu bar when built.
/// </summary>
public interface IDeveloperTestingMenu
{
}
