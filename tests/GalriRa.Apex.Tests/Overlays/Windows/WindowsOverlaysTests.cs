/*
 * Checks the Windows rendered overlay against a hand-made frame. A Square overlay with no data is
 * created through the platform's rendered overlay factory and placed in a layout container.
 * SquareRenderer draws it into the overlay's own BGRA pixel buffer. The compositor then composes
 * that buffer onto a caller-owned blue frame wrapped as a bitmap, so the asserts read the frame's
 * bytes directly.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using Autofac;
using Autofac.Features.OwnedInstances;
using GalriRa.Drawing;
using GalriRa.Overlays;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Providers;
using GalriRa.Overlays.Windows;
using GalriRa.Overlays.Windows.Layout;
using GalriRa.Tags.Overlays;
using OverlayTag = GalriRa.Tags.Overlays.Schema.OverlayTag;
using Qualefen;

namespace GalriRa.Apex.Tests.Overlays.Windows;

public class WindowsOverlaysTests
{
    [Fact]
    public void RenderedOverlayIsComposedOntoTheVideoFrameAtItsPosition()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<DrawingModule>();
        builder.RegisterModule<OverlaysModule>();
        builder.RegisterModule<WindowsOverlaysModule>();
        // The rendered overlay needs an IOverlayRenderer<Square>, and this registration supplies
        // it.
        builder.RegisterType<SquareRenderer>().As<IOverlayRenderer<Square>>();
        using var scope = builder.Build();

        var rendered = (IWindowsRenderedOverlay)scope.Resolve<IRenderedOverlayFactory>().Create(
            new Square(), scope.Resolve<OverlayLayoutPropertiesFactory>()(new RectangleF(0.25f, 0.5f, 0.5f, 0.2f)));
        using var container = scope.Resolve<Func<Owned<IOverlayLayoutContainer>>>()();
        container.Value.Add(rendered);
        var compositor = scope.Resolve<Func<IOverlayLayoutContainer, WindowsExportCompositor>>()(container.Value);
        // Sizing comes before rendering: at 200x100 the relative bounds become a 100x20 box at
        // (50, 50).
        compositor.UpdateDimensions(new Size(200, 100));

        // the overlay's own 100x20 BGRA buffer holds the red square
        Assert.Equal(100 * 20 * 4, rendered.PixelBuffer.Count);
        // Byte offset (1 * 100 + 1) * 4 = 404 is pixel (1, 1), and BGRA 0, 0, 255, 255 is opaque
        // red.
        Assert.Equal(new byte[] { 0, 0, 255, 255 }, rendered.PixelBuffer.Skip((1 * 100 + 1) * 4).Take(4));

        // a blue 200x100 BGRA video frame: the square lands at (50, 50), the rest of the frame stays
        var frame = Enumerable.Repeat(new byte[] { 255, 0, 0, 255 }, 200 * 100).SelectMany(p => p).ToArray();
        // Pinning keeps the array in place while the bitmap writes through its address, so
        // compositing lands in frame itself; the finally block frees the handle.
        var handle = GCHandle.Alloc(frame, GCHandleType.Pinned);
        try
        {
            using var bitmap = scope.Resolve<BitmapFromBufferFactory>()(200, 100, ColorEncoding.BGRA8888, handle.AddrOfPinnedObject());
            using (var canvas = bitmap.CreateCanvas())
            {
                compositor.RenderOverlaysIfDirty();
                compositor.Compose(canvas);
            }
            // Row-major BGRA lookup: the offset is (y * 200 + x) * 4.
            byte[] At(int x, int y) => frame.Skip((y * 200 + x) * 4).Take(4).ToArray();
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, At(51, 51));
            // (59, 59) is the square's last pixel, since the square covers 50 to 59 in both
            // directions.
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, At(59, 59));
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, At(49, 51));
            // (80, 51) is inside the overlay box but outside the square, so the overlay's
            // untouched pixels leave the blue frame as it was.
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, At(80, 51));
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, At(51, 49));
        }
        finally
        {
            handle.Free();
        }
    }

    /// <summary>
    /// Carries no data: the event ignores handlers and Connect does nothing, so only the renderer
    /// decides what appears.
    /// </summary>
    private sealed class Square : IOverlay
    {
        public OverlayTag Tag => OverlayTags.Speed;
        public event EventHandler Updated { add { } remove { } }
        public bool ClearCanvasOnRender { get; set; }
        public void Connect(IOverlayDataProviderRepository providerRepository) { }
        public void Disconnect() { }
    }

    /// <summary>A red 10x10 square in the overlay's top left corner.</summary>
    private sealed class SquareRenderer(IStyle style) : OverlayRendererBase<Square>
    {
        protected override void RenderOverlay(Square overlay, ICanvas canvas)
        {
            (style.Color, style.FillStyle) = (Color.Red, FillStyle.Fill);
            canvas.DrawRectangle(new RectangleF(0, 0, 10, 10), style);
        }
    }
}
