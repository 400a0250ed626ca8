/*
 * Exercises the drawing module on its own container: raster drawing and encoding, recorded
 * pictures, SVG output, bitmaps over caller-owned memory, image and mask filters, and argument
 * checks. Each test class instance builds the container and disposes it afterwards. Fill turns a
 * resolved style into a solid fill of one colour, with an optional image filter. AssertNear
 * compares only red, green and blue within a tolerance, so lossy JPEG output can share the
 * assertions used for PNG.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Autofac;
using GalriRa.Drawing;
using GalriRa.Drawing.Extensions;

namespace GalriRa.Apex.Tests.Drawing;

public class DrawingModuleTests : IDisposable
{
    private readonly IContainer m_container;

    public DrawingModuleTests()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<DrawingModule>();
        m_container = builder.Build();
    }

    public void Dispose() => m_container.Dispose();

    private T Resolve<T>() where T : notnull => m_container.Resolve<T>();

    private IStyle Fill(Color color, IImageFilter filter = null)
    {
        var style = Resolve<IStyle>();
        (style.Color, style.FillStyle, style.ImageFilter) = (color, FillStyle.Fill, filter);
        return style;
    }

    /// <summary>
    /// Alpha is ignored, and the default tolerance of zero demands exact channel values.
    /// </summary>
    private static void AssertNear(Color expected, Color actual, int tolerance = 0) =>
        Assert.True(Math.Abs(expected.R - actual.R) <= tolerance && Math.Abs(expected.G - actual.G) <= tolerance
            && Math.Abs(expected.B - actual.B) <= tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void DrawsShapesGradientAndTextThenEncodesAndDecodesPngAndJpeg()
    {
        using var bitmap = Resolve<BitmapFactory>()(100, 60);
        var text = Resolve<ITextStyle>();
        (text.Color, text.FillStyle, text.TextSize, text.FontFamily) = (Color.Black, FillStyle.Fill, 16, "no_such_font_alias");
        using (var canvas = bitmap.CreateCanvas())
        using (var pathBuilder = Resolve<IPathBuilder>())
        {
            canvas.Clear(Color.White);
            canvas.DrawRectangle(new RectangleF(0, 0, 30, 20), Fill(Color.Red));
            canvas.DrawCircle(new CartesianPoint(45, 10), 8, Fill(Color.Blue));
            using var triangle = pathBuilder.MoveTo(60, 0).LineTo(90, 0).LineTo(90, 20).Close().Build();
            canvas.DrawPath(triangle, Fill(Color.Lime));
            canvas.DrawText("WWW", 2, 38, text);
            // The gradient fills the 20-pixel strip from y 40 to 60, running from black at x 0 to
            // lime at x 100.
            canvas.DrawLinearGradient(new RectangleF(0, 40, 100, 20), new PointF(0, 0), new PointF(100, 0), new[] { Color.Black, Color.Lime }, null, TileMode.Clamp);
        }

        Assert.True(text.MeasureText("WWW", out _) > 0);
        // PNG is lossless, so colours must match exactly; JPEG at quality 90 gets a tolerance of
        // 40 per channel.
        foreach (var (format, tolerance) in new[] { (ImageEncodingFormat.PNG, 0), (ImageEncodingFormat.JPEG, 40) })
        {
            using var decoded = Resolve<BitmapFromBytesFactory>()(bitmap.Encode(format, 90).ToArray());
            // (10,10) lies in the red rectangle, (45,10) is the blue circle's centre, (85,5) is
            // inside the triangle, whose hypotenuse runs from (60,0) to (90,20), and (65,15) lies
            // below that line and so outside it.
            AssertNear(Color.Red, decoded.GetPixelAt(10, 10), tolerance);
            AssertNear(Color.Blue, decoded.GetPixelAt(45, 10), tolerance);
            AssertNear(Color.Lime, decoded.GetPixelAt(85, 5), tolerance);
            AssertNear(Color.White, decoded.GetPixelAt(65, 15), tolerance);
            // Green rises along the gradient: near 0 at x 2, about half of 255 at x 50 and near
            // full at x 97.
            Assert.InRange(decoded.GetPixelAt(2, 50).G, 0, 30);
            Assert.InRange(decoded.GetPixelAt(50, 50).G, 100, 160);
            Assert.InRange(decoded.GetPixelAt(97, 50).G, 220, 255);
            // Counts dark pixels in the band from y 22 to 38 over x 0 to 49, where the 16-pixel
            // text drawn at baseline 38 lands; more than 20 shows that glyphs were drawn.
            var inked = Enumerable.Range(0, 50).SelectMany(x => Enumerable.Range(22, 17).Select(y => decoded.GetPixelAt(x, y)));
            Assert.True(inked.Count(c => c.R < 100) > 20, "the text with an unknown font alias was not drawn");
        }
    }

    [Fact]
    public void RecordedPictureSerialisesAndReadsBack()
    {
        using var stream = new MemoryStream();
        using (var recorder = Resolve<IPictureRecorder>())
        {
            var recording = recorder.BeginRecording(new RectangleF(0, 0, 20, 20));
            recording.DrawRectangle(new RectangleF(5, 5, 10, 10), Fill(Color.Red));
            using var picture = recorder.EndRecording();
            ((ISerializable)picture).Serialize(stream);
        }
        // Rewinds the stream so the picture factory reads the serialised picture from the start.
        stream.Position = 0;

        using var read = Resolve<PictureFactory>()(stream);
        using var bitmap = Resolve<BitmapFactory>()(20, 20);
        using (var canvas = bitmap.CreateCanvas())
            canvas.DrawPicture(read.Value, new PointF(2, 0));

        // Drawn with an x offset of 2, the recorded square from 5 to 15 covers 7 to 17 in the
        // bitmap, so (7,5) is red and (5,5) stays transparent; the cull rect comes back unchanged.
        Assert.Equal(new RectangleF(0, 0, 20, 20), read.Value.CullRect);
        AssertNear(Color.Red, bitmap.GetPixelAt(7, 5));
        Assert.Equal(0, bitmap.GetPixelAt(5, 5).A);
    }

    [Fact]
    public void SvgCanvasWritesAnSvgFile()
    {
        var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".svg");
        try
        {
            // The canvas is the inner using, so it is disposed before the stream, and the SVG is
            // written out before the file is loaded.
            using (var stream = Resolve<FileWriterStreamFactory>()(file))
            using (var canvas = Resolve<SvgCanvasFactory>()(64, 32, stream.Value))
                canvas.Value.DrawCircle(new CartesianPoint(16, 16), 8, Fill(Color.Red));

            var svg = XDocument.Load(file).Root;
            Assert.Equal(("svg", "64", "32"), (svg.Name.LocalName, svg.Attribute("width")?.Value, svg.Attribute("height")?.Value));
            Assert.Contains(svg.Descendants(), e => e.Name.LocalName == "ellipse" && e.Attribute("fill")?.Value == "red");
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void BitmapOverRawBgraBufferDrawsIntoThatBuffer()
    {
        // Four by two pixels at four bytes each gives 32 bytes of unmanaged memory; the test frees
        // it itself after the bitmap is disposed.
        var buffer = Marshal.AllocHGlobal(4 * 2 * 4);
        try
        {
            using (var bitmap = Resolve<BitmapFromBufferFactory>()(4, 2, ColorEncoding.BGRA8888, buffer))
            {
                using (var canvas = bitmap.CreateCanvas())
                    canvas.Clear(Color.FromArgb(10, 20, 30));
                Assert.Equal(ColorEncoding.BGRA8888, bitmap.ColorEncoding);
                // ConvertToRgbArray yields three bytes per pixel in R, G, B order, so the first
                // six bytes are two pixels of 10, 20, 30.
                Assert.Equal(new byte[] { 10, 20, 30, 10, 20, 30 }, bitmap.ConvertToRgbArray().Take(6));
            }
            var bytes = new byte[32];
            Marshal.Copy(buffer, bytes, 0, bytes.Length);
            // In the raw buffer the last pixel is stored as B, G, R, A: 30, 20, 10 and an opaque
            // 255.
            Assert.Equal(new byte[] { 30, 20, 10, 255 }, bytes.Skip(28));
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    [Fact]
    public void FilterFactoriesMakeFiltersThatDraw()
    {
        using var scope = m_container.BeginLifetimeScope();
        using var shadow = scope.Resolve<IImageFilterFactory>().CreateDropShadow(6, 6, 1, 1, Color.Black);
        using var blur = scope.Resolve<IMaskFilterFactory>().CreateBlur(BlurStyle.None, 2);
        using var bitmap = Resolve<BitmapFactory>()(30, 30);
        using (var canvas = bitmap.CreateCanvas())
        {
            canvas.Clear(Color.White);
            canvas.DrawRectangle(new RectangleF(2, 2, 10, 10), Fill(Color.Red, shadow));
        }

        // The red square covers 2 to 12; shifted by the shadow's offset of 6 the shadow falls at 8
        // to 18, so (15,15) shows black and (5,5) shows the square itself.
        AssertNear(Color.Red, bitmap.GetPixelAt(5, 5));
        AssertNear(Color.Black, bitmap.GetPixelAt(15, 15), 10);
        // An undefined BlurStyle value is rejected with NotSupportedException.
        Assert.Throws<NotSupportedException>(() => scope.Resolve<IMaskFilterFactory>().CreateBlur((BlurStyle)99, 2));
    }

    [Fact]
    public void RejectsInvalidArguments()
    {
        using var bitmap = Resolve<BitmapFactory>()(4, 4);
        using var canvas = bitmap.CreateCanvas();

        // A quality above 100 is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => bitmap.Encode(ImageEncodingFormat.PNG, 101));
        // Restore without a preceding Save throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => canvas.Restore());
        // A path the module did not create is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => canvas.DrawPath(new ForeignPath(), Fill(Color.Red)));
        // A circle with zero radius is rejected.
        Assert.Throws<ArgumentOutOfRangeException>(() => canvas.DrawCircle(new CartesianPoint(1, 1), 0, Fill(Color.Red)));
        // A bitmap of zero width fails; any exception type is accepted.
        Assert.ThrowsAny<Exception>(() => Resolve<BitmapFactory>()(0, 4));
    }

    /// <summary>
    /// An IPath implemented outside the drawing module, used to reach the canvas's check for
    /// foreign paths.
    /// </summary>
    private sealed class ForeignPath : IPath
    {
        public void Simplify() { }
    }
}
