/*
 * Windows-specific window geometry persistence built on WindowSizePersistor. It maximizes the
 * window and reads its state through the window's OverlappedPresenter. Before saved geometry is
 * used, it is checked against the connected monitors. The presenter is cached after the first
 * successful lookup, and the cache is cleared when the handler changes, so later calls fetch the
 * presenter of the new native window.
 */
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apps.Services;
using GalriRa.UI.Windowing;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.UI.Windowing;

namespace GalriRa.Apex.Core.Utilities;

[ExcludeFromCodeCoverage]
public class WindowsWindowSizePersistor : WindowSizePersistor
{
	/// <summary>
	/// Logical DPI at which one monitor pixel equals one layout unit; used to scale monitor bounds
	/// into the same units as the saved geometry.
	/// </summary>
	private const double s_baseLogicalDpi = 96.0;
	private const double s_sizeLeeway = 16.0;
	private const double s_titleBarLeeway = 8.0;
	
	/// <summary>
	/// Has an entry for each presenter state handled here; GetState looks the state up by indexer.
	/// </summary>
	private static readonly IReadOnlyDictionary<OverlappedPresenterState, WindowState> s_windowStateMap = new Dictionary<OverlappedPresenterState, WindowState>
	{
		[OverlappedPresenterState.Maximized] = WindowState.Maximized,
		[OverlappedPresenterState.Minimized] = WindowState.Minimized,
		[OverlappedPresenterState.Restored]  = WindowState.Restored
	};

    private OverlappedPresenter? m_windowPresenter;

    public WindowsWindowSizePersistor(Microsoft.Maui.Controls.Window window, string maximizedSettingTag, string xSettingTag, string ySettingTag, string widthSettingTag, string heightSettingTag, IAppSettingsService appSettingsService) : base(window, maximizedSettingTag, xSettingTag, ySettingTag, widthSettingTag, heightSettingTag, appSettingsService)
    {}

	protected override void Maximize()
	{
		TryGetWindowPresenter()?.Maximize();
	}

	/// <summary>
	/// Reports the geometry as sane whenever the handle, the window DPI or the monitor list can't
	/// be obtained, so only a completed check can reject it.
	/// </summary>
	protected override bool SizeIsSane(double x, double y, double width, double height)
	{
		IntPtr windowHandle = Window.TryGetHandle();

		if(windowHandle == IntPtr.Zero)
        {
			return true;
        }

		uint windowDpi = PlatformInterop.GetDpiForWindow(windowHandle);

        if(windowDpi == 0)
        {
			return true;
        }
        
		// Monitor rectangles arrive in physical pixels. At 144 DPI this factor is 96/144 ≈ 0.667,
		// so a 1920-pixel-wide monitor becomes 1280 units wide.
		double densityFactor = s_baseLogicalDpi / windowDpi;
		var monitors = new List<Rect>();
        Rect virtualScreen = default;
		
		// Find out if the window intersects any monitor
		bool TryGetAllMonitors(IntPtr hMonitor, IntPtr _, ref PlatformInterop.RECT lprcMonitor, IntPtr __)
		{
			var convertedMonitor = Rect.FromLTRB(lprcMonitor.left * densityFactor, lprcMonitor.top * densityFactor, lprcMonitor.right * densityFactor, lprcMonitor.bottom * densityFactor);
			monitors.Add(convertedMonitor);

            // Accumulates one bounding rectangle over every monitor, starting from the default
            // rectangle.
            virtualScreen = virtualScreen.Union(convertedMonitor);

			return true;
		}

		bool result = PlatformInterop.EnumDisplayMonitors(IntPtr.Zero, TryGetAllMonitors, IntPtr.Zero);
		if(!result)
        {
			// Failed to get monitor info, so skip restoring
			return true;
        }
        
        // Rejects geometry wider or taller than the combined monitor area by more than 16 units.
        if(width > (virtualScreen.Width + s_sizeLeeway) || height > (virtualScreen.Height + s_sizeLeeway))
        {
            // Window is larger than monitors, so this is obviously not sane
            return false;
        }
        
        // A zero-height strip along the window's top edge, inset 8 units and 16 units narrower
        // than the window. The geometry passes only if this strip meets at least one monitor.
        var titleBar = new Rect(x + s_titleBarLeeway, y + s_titleBarLeeway, width - s_sizeLeeway, 0);

		if(!monitors.Any(monitor => monitor.IntersectsWith(titleBar)))
		{
			return false;
		}

		return true;
	}

    protected override WindowState GetState()
    {
        // Falls back to Restored when no overlapped presenter is available.
        return TryGetWindowPresenter() is OverlappedPresenter presenter ? s_windowStateMap[presenter.State] : WindowState.Restored;
    }

    protected override void OnHandlerChanged()
    {
        // Drops the cached presenter so the next lookup reads it from the current native window.
        m_windowPresenter = null;
    }

	private OverlappedPresenter? TryGetWindowPresenter()
	{
        if(m_windowPresenter != null)
        {
            return m_windowPresenter;
        }

		AppWindow? appWindow = Window.TryGetAppWindow();
		
        if(appWindow == null)
        {
			return null;
        }

		if(appWindow.Presenter is not OverlappedPresenter presenter)
        {
			return null;
        }

        m_windowPresenter = presenter;

		return presenter;
	}
}
