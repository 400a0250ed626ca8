/*
 * Turns a MAUI window into its native Win32 handle and then into the WinUI AppWindow. When the
 * window has no handler or platform view yet, the handle is zero and the AppWindow null, and
 * callers must allow for both.
 */
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Qualefen.Extensions;
using WinRT.Interop;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Extensions
{
    public static class WindowExtensions
    {
        public static nint TryGetHandle(this Microsoft.Maui.Controls.Window window)
        {
            var windowHandle = window.ThrowIfNull(nameof(window)).Handler?.PlatformView;
            if (windowHandle == null)
            {
                return nint.Zero;
            }
            return WindowNative.GetWindowHandle(windowHandle);
        }

        public static AppWindow? TryGetAppWindow(this Microsoft.Maui.Controls.Window window)
        {
            return TryGetAppWindow(window.TryGetHandle());
        }

        private static AppWindow? TryGetAppWindow(nint windowHandle)
        {
            // A zero handle cannot be mapped to a window id, so lookup stops early.
            if (windowHandle == nint.Zero)
            {
                return null;
            }

            // AppWindow is reached only through a WindowId, which Win32Interop derives from the
            // HWND.
            var windowId = Win32Interop.GetWindowIdFromWindow(windowHandle);
            return AppWindow.GetFromWindowId(windowId);
        }
    }
}
