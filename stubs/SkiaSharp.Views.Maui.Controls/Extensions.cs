// Stand-in for SkiaSharp.Views.Maui.Extensions (package SkiaSharp.Views.Maui.Core, not served): the
// conversion the program uses.
namespace SkiaSharp.Views.Maui;

public static class Extensions
{
    public static Microsoft.Maui.Graphics.Size ToMauiSize(this SKSize size) => new(size.Width, size.Height);
}
