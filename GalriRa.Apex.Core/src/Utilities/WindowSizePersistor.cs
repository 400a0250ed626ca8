/*
 * Saves and restores a MAUI window's position, size and maximized flag through five app settings
 * named by the constructor's tags. The saved values are applied on the window's first
 * HandlerChanged event, and only then are SizeChanged and PropertyChanged subscribed so that later
 * moves and resizes write back. Subclasses supply the window state, maximizing, a sanity check on
 * saved bounds and a handler-change hook; by default the state is Restored and any bounds are
 * accepted.
 */
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Microsoft.Maui.Controls;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Utilities;

public class WindowSizePersistor : DisposableBase, IWindowSizePersistor
{
  protected enum WindowState
  {
    Restored,
    Minimized,
    Maximized
  }

  private readonly IAppSetting<bool> m_maximizedSetting;
  private readonly IAppSetting<double> m_xSetting;
  private readonly IAppSetting<double> m_ySetting;
  private readonly IAppSetting<double> m_widthSetting;
  private readonly IAppSetting<double> m_heightSetting;

  private bool m_isInitialized;

  public WindowSizePersistor
    (
      Window window,
      string maximizedSettingTag,
      string xSettingTag,
      string ySettingTag,
      string widthSettingTag,
      string heightSettingTag,
      IAppSettingsService appSettingsService
    )
  {
    appSettingsService.ThrowIfNull();
    Window = window;
    m_maximizedSetting = appSettingsService.Get<bool>(maximizedSettingTag);
    m_xSetting = appSettingsService.Get<double>(xSettingTag);
    m_ySetting = appSettingsService.Get<double>(ySettingTag);
    m_widthSetting = appSettingsService.Get<double>(widthSettingTag);
    m_heightSetting = appSettingsService.Get<double>(heightSettingTag);

    Window.HandlerChanged += Window_HandlerChanged;
  }

  protected Window Window { get; }

  protected override void DisposeOnce()
  {
    // The size and property handlers are attached only after initialization, so they are detached
    // only then.
    if (m_isInitialized)
    {
      Window.PropertyChanged -= Window_PropertyChanged;
      Window.SizeChanged -= Window_SizeChanged;
    }
    Window.HandlerChanged -= Window_HandlerChanged;
  }

  [ExcludeFromCodeCoverage]
  protected virtual void Maximize()
  {
  }

  [ExcludeFromCodeCoverage]
  protected virtual bool SizeIsSane(double x, double y, double width, double height) => true;

  [ExcludeFromCodeCoverage]
  protected virtual WindowState GetState() => WindowState.Restored;

  [ExcludeFromCodeCoverage]
  protected virtual void OnHandlerChanged()
  {
  }

  private void Persist()
  {
    // A maximized window stores only the flag and keeps the last restored bounds, and a minimized
    // one writes nothing.
    switch (GetState())
    {
      case WindowState.Maximized:
        m_maximizedSetting.Value = true;
        break;

      case WindowState.Restored:
        m_maximizedSetting.Value = false;
        m_xSetting.Value = Window.X;
        m_ySetting.Value = Window.Y;
        m_widthSetting.Value = Window.Width;
        m_heightSetting.Value = Window.Height;
        break;
    }
  }

  private void Window_HandlerChanged(object? sender, EventArgs e)
  {
    // The hook runs on every handler change, before the one-time restore check.
    OnHandlerChanged();
    if (m_isInitialized)
    {
      return;
    }

    m_isInitialized = true;
    var x = m_xSetting.Value;
    var y = m_ySetting.Value;
    var width = m_widthSetting.Value;
    var height = m_heightSetting.Value;
    // If any saved value is NaN or the sanity check fails, the window keeps its own bounds.
    if (!double.IsNaN(x) && !double.IsNaN(y) && !double.IsNaN(width) && !double.IsNaN(height) && SizeIsSane(x, y, width, height))
    {
      Window.X = x;
      Window.Y = y;
      Window.Width = width;
      Window.Height = height;
    }

    if (m_maximizedSetting.Value)
    {
      Maximize();
    }

    // These are subscribed after the saved bounds are applied, so applying them is not persisted
    // back.
    Window.SizeChanged += Window_SizeChanged;
    Window.PropertyChanged += Window_PropertyChanged;
  }

  private void Window_SizeChanged(object? sender, EventArgs e)
  {
    Persist();
  }

  private void Window_PropertyChanged(object? sender, PropertyChangedEventArgs e)
  {
    switch (e.PropertyName)
    {
      // Only moves are handled here, while resizes arrive through SizeChanged.
      case nameof(Window.X):
      case nameof(Window.Y):
        Persist();
        break;
    }
  }
}
