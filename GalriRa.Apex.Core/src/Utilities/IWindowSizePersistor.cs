using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Utilities;

/// <summary>
/// The tags are settings keys. A second window needs its own tags, or it overwrites the main
/// window's saved bounds.
/// </summary>
public delegate IWindowSizePersistor WindowSizePersistorFactory(Window window,
    string maximizedSettingTag = "MainWindowMaximized", string xSettingTag = "MainWindowX", string ySettingTag = "MainWindowY", string widthSettingTag = "MainWindowWidth", string heightSettingTag = "MainWindowHeight");

/// <summary>
/// Restores a window's saved bounds and saves them as they change, until disposed.
/// </summary>
public interface IWindowSizePersistor : IDisposable
{
}
