/*
 * Drives overlays end to end against a recording written to disk. The sample MP4 is imported, its
 * span is loaded into an analysis context, and overlays placed in a layout container are connected
 * to a provider repository built from that context. Moving the span's cursor feeds new channel
 * values to the overlays. The compositor then re-renders the dirty ones into their own bitmaps,
 * and Compose draws each bitmap onto a frame at its layout position. The private types supply an
 * overlay that keeps its last value, a renderer that draws that value as a bar, and a rendered
 * overlay that allocates its bitmap; a second test checks the bounded value buffer on its own.
 */
using System.Drawing;
using Path = System.IO.Path;
using Autofac;
using Autofac.Features.OwnedInstances;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Sessions;
using GalriRa.Apex.Tests.DataAccess;
using GalriRa.Apex.Tests.Mp4;
using GalriRa.DataAccess.Media;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5;
using GalriRa.Drawing;
using GalriRa.Overlays;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Threading;

namespace GalriRa.Apex.Tests.Overlays;

public class OverlaysModuleTests
{
    [Fact]
    public async Task ConnectedOverlaysFollowTheCursorAndAreComposedAtTheirPositions()
    {
        using var data = new DataAccessTestData();
        var path = Path.Combine(data.Root, "sample.mp4");
        SampleRecording.Write(path);
        await using var scope = data.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<DrawingModule>();
            builder.RegisterModule<GalriRaDataAccessMp4Module>();
            builder.RegisterModule<GalriRaDataAccessMediaModule>();
            builder.RegisterModule<GalriRaMp4V5Module>();
            builder.RegisterModule<AnalysisEngineModule>();
            builder.RegisterModule<AnalysisEnginePresenterModule>();
            builder.RegisterModule<OverlaysModule>();
        });
        using var mp4File = scope.Resolve<IMp4FileReader>().ReadFromFile(path);
        var outing = await scope.Resolve<IGalriRaRecordingImporter>().ImportAsync(scope.Resolve<IGalriRaFileParser>().Parse(mp4File));
        var span = await scope.Resolve<IAnalysisEngineSession>().AnalysisDataProvider.LoadDatumSpanAsync(outing);
        // The span context wraps the span and a data context over its provider; both the
        // repository and FrameAt's cursor moves go through this one object.
        var spanContext = scope.Resolve<OutingDataSpanContextFactory>()(span, scope.Resolve<OutingDataContextFactory>()(span.OutingDataProvider));

        var units = new UnitSchemes(scope.Resolve<INotifiableValueFactory>().Create(UnitSchemeTags.Metric));
        var speed = new BarOverlay(ChannelTags.Speed.Value, units);
        var power = new BarOverlay(ChannelTags.BatteryPropulsionDisplayPowerLevel.Value, units); // a channel the recording lacks
        using var container = scope.Resolve<Func<Owned<IOverlayLayoutContainer>>>()();
        var bounds = scope.Resolve<OverlayLayoutPropertiesFactory>();
        // Bounds are fractions of the frame. At 200x100 this rectangle becomes x 50, y 50, 100
        // wide and 20 tall, and the power bar's rectangle below becomes (0, 0, 100, 20).
        container.Value.Add(new RenderedBar(speed, bounds(new RectangleF(0.25f, 0.5f, 0.5f, 0.2f)), scope));
        container.Value.Add(new RenderedBar(power, bounds(new RectangleF(0, 0, 0.5f, 0.2f)), scope));
        using var repository = scope.Resolve<DatumOverlayAnalysisDataProviderRepositoryFactory>()(spanContext);
        // With only the primary span context passed in, the repository returns no datum provider
        // for speed.
        Assert.Null(repository.Value.GetFor(ChannelTags.Speed.Value, isDatum: true));
        // Connect hands the repository to the overlays already in the container, which is how
        // later cursor moves reach BarOverlay.OnNewChannelValue.
        container.Value.Connect(repository.Value);

        var compositor = scope.Resolve<OverlayCompositorFactory<ICanvas>>()(container.Value);
        // The dimensions set here turn the relative bounds into pixel sizes before the first
        // render.
        compositor.UpdateDimensions(new Size(200, 100));
        // The cursor moves first, so the overlays hold the values at that time before
        // RenderOverlaysIfDirty redraws them. Compose then draws onto a fresh bitmap whose
        // untouched pixels stay transparent, and the caller disposes that bitmap.
        IBitmap FrameAt(double seconds)
        {
            spanContext.OutingDataSpan.Cursor = TimeSpan.FromSeconds(seconds);
            compositor.RenderOverlaysIfDirty();
            var frame = scope.Resolve<BitmapFactory>()(200, 100);
            using var canvas = frame.CreateCanvas();
            compositor.Compose(canvas);
            return frame;
        }

        // the speed bar is a pixel wide per m/s: about 15 px at 2.5 s, 60 px at 5 s
        using var slow = FrameAt(2.5);
        // Precision 1 compares to one decimal place; the overlay's value must match the sample's
        // third column at the same time.
        Assert.Equal(SampleRecording.Sample(TimeSpan.FromSeconds(2.5))[2], speed.Value, 1);
        // The recording lacks this channel, so the overlay keeps NaN and its renderer draws
        // nothing into the (0, 0) box.
        Assert.True(double.IsNaN(power.Value));
        using var fast = FrameAt(5);
        Assert.Equal(SampleRecording.Sample(TimeSpan.FromSeconds(5))[2], speed.Value, 1);

        // the speed overlay's 100x20 bitmap lands at (50, 50)
        Assert.Equal(Color.Red.ToArgb(), slow.GetPixelAt(51, 51).ToArgb());
        // x 49 is one pixel left of the overlay's box, so nothing was composed there.
        Assert.Equal(0, slow.GetPixelAt(49, 51).A);
        // At 2.5 s the bar ends near x 65, so x 80 is still empty; at 5 s it runs to about x 110
        // and covers it.
        Assert.Equal(0, slow.GetPixelAt(50 + 30, 51).A);
        Assert.Equal(Color.Red.ToArgb(), fast.GetPixelAt(50 + 30, 51).ToArgb());
        // y 71 lies below the overlay's rows 50 to 69, so nothing outside the 20-pixel box is
        // composed.
        Assert.Equal(0, fast.GetPixelAt(51, 71).A);
    }

    [Fact]
    public void ValueBufferKeepsTheNewestSamplesUpToItsCapacity()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<OverlaysModule>();
        using var container = builder.Build();

        // Capacity 2: adding 1, 2 and 3 drops the oldest, which leaves 2 and 3 in insertion order.
        using var buffer = container.Resolve<OverlayValueBufferFactory>()(2);
        foreach (var second in new[] { 1, 2, 3 })
            buffer.Value.Add(new OverlayValue(second, TimeSpan.FromSeconds(second)));
        Assert.Equal(new double[] { 2, 3 }, buffer.Value.Select(v => v.Value));
        buffer.Value.Clear();
        Assert.Empty(buffer.Value);
    }

    /// <summary>
    /// Supplies a notifiable unit scheme that is set to metric once and never changed.
    /// </summary>
    private sealed record UnitSchemes(IReadOnlyNotifiableValue<UnitSchemeTag> UnitSchemeTag) : IOverlaysUnitSchemeProvider;

    /// <summary>A channel's value drawn as a red bar a pixel wide per unit.</summary>
    private sealed class BarOverlay(string channelTag, IOverlaysUnitSchemeProvider units)
        : SingleChannelOverlay(channelTag, units, OverlayTags.Speed, OverlayDataSource.Primary)
    {
        public double Value { get; private set; } = double.NaN;

        /// <summary>
        /// A null value, as for a channel with no data, sets NaN so that the renderer skips
        /// drawing.
        /// </summary>
        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            Value = value?.Value ?? double.NaN;
            return true;
        }
    }

    private sealed class BarRenderer(IStyle style) : OverlayRendererBase<BarOverlay>
    {
        /// <summary>
        /// Colour and fill are set before every draw. The bar's width is the value in pixels and
        /// its height is 10, so a NaN value draws nothing.
        /// </summary>
        protected override void RenderOverlay(BarOverlay overlay, ICanvas canvas)
        {
            (style.Color, style.FillStyle) = (Color.Red, FillStyle.Fill);
            if (!double.IsNaN(overlay.Value))
                canvas.DrawRectangle(new RectangleF(0, 0, (float)overlay.Value, 10), style);
        }
    }

    /// <summary>The platform's rendered overlay (GalriRa.Overlays.Windows' on Windows): a bitmap of the overlay's size.</summary>
    private sealed class RenderedBar(BarOverlay overlay, IOverlayLayoutProperties layout, ILifetimeScope scope)
        : RenderedOverlayBase<BarOverlay>(overlay, layout, new BarRenderer(scope.Resolve<IStyle>()), scope.Resolve<Func<ISemaphoreSlim>>())
    {
        /// <summary>
        /// Disposes any previous bitmap, then allocates one of the overlay's current Width by
        /// Height and wraps it in a protected resource.
        /// </summary>
        protected override void AllocateBuffers(Size containerDims)
        {
            ProtectedBitmap?.Dispose();
            ProtectedBitmap = scope.Resolve<DisposableProtectedResourceFactory<IBitmap>>()(scope.Resolve<BitmapFactory>()(Width, Height));
        }
    }
}
