/*
 * Integer rectangle given by four edges, with sequential layout so its fields keep their declared
 * order for native interop.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace GalriRa.UI.Windowing;

[ExcludeFromCodeCoverage]
[StructLayout(LayoutKind.Sequential)]
internal struct DisplayRect
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}
