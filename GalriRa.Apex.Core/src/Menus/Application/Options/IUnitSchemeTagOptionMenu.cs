namespace GalriRa.Apex.Core.Menus.Application.Options;

/// <summary>
/// The units submenu; disposing it stops following the unit scheme setting.
/// </summary>
public interface IUnitSchemeTagOptionMenu : IDisposable
{
}
