/*
 * Monitor description with sequential layout for native interop: a size field, the full and
 * work-area rectangles, and flags.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace GalriRa.UI.Windowing;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct MonitorInfo
{
    public UInt32 cbSize;
    public DisplayRect rcMonitor;
    public DisplayRect rcWork;
    public UInt32 dwFlags;
}
