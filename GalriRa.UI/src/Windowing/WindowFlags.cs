/*
 * Combinable window-positioning flags that keep the current size or the current Z order.
 */
using System;

namespace GalriRa.UI.Windowing;

[Flags]
internal enum WindowFlags : uint
{
    SWP_NOSIZE = 0x0001,
    SWP_NOZORDER = 0x0004
}
