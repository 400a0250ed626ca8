namespace GalriRa.Apex.Core.Menus.Application.Options;

/// <summary>
/// The Options menu; it adds itself to the menu bar when built.
/// </summary>
public interface IOptionsMenu
{
}
