/*
 * Runs each vehicle make's layouts end to end. The sample recording is written with that make,
 * imported, and loaded as both the primary and the datum span of an analysis session; the resolved
 * overlay scope then builds the chosen layout's container. The container is connected to a
 * repository over both spans, and two frames are rendered at different cursor times. Every common
 * overlay in the layout's tree is checked through Holds against the recording's sample at the
 * cursor. The bottom panel's pixels are then compared between a braking frame and an accelerating
 * frame.
 */
using System.Drawing;
using Path = System.IO.Path;
using Autofac;
using GalriRa.Apps.Sessions;
using GalriRa.Apex.Core.Overlays;
using GalriRa.Apex.Tests.Apps;
using GalriRa.Apex.Tests.Mp4;
using GalriRa.Apps.Overlays;
using GalriRa.DataAccess.Mp4;
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using GalriRa.Mp4.v5;
using GalriRa.Overlays;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Providers;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Windows;
using GalriRa.Tags.Overlays;
using Sentry;
using Sentry.Extensibility;
using OverlayGroupTag = GalriRa.Tags.Overlays.Schema.OverlayGroupTag;

namespace GalriRa.Apex.Tests.OverlaysPerformance;

/// <summary>
/// The overlay scope GalriRa.Apex.Core's OverlayScopeResolver builds for the recording's vehicle make, over the
/// program's overlay, Apps and platform modules, on the sample recording.
/// </summary>
public class OspreyLayoutTests
{
    /// <summary>
    /// Maps the layout names used in InlineData to their group tags.
    /// </summary>
    private static readonly Dictionary<string, OverlayGroupTag> s_layouts = new()
    {
        ["Sport"] = OverlayGroupTags.Sport,
        ["Track"] = OverlayGroupTags.Track,
        ["Timing"] = OverlayGroupTags.Timing,
    };

    [Theory]
    [InlineData("Velrator", "Sport")]
    [InlineData("Velrator", "Track")]
    [InlineData("Velrator", "Timing")]
    [InlineData("Evtenix", "Sport")]
    [InlineData("Evtenix", "Track")]
    [InlineData("Evtenix", "Timing")]
    public async Task LayoutOverlaysFollowTheCursorAndRenderIntoTheFrame(string make, string layout)
    {
        await using var apps = new AppsTestData();
        var path = Path.Combine(apps.Data.Root, "sample.mp4");
        SampleRecording.Write(path, vehicleMake: make);
        await using var scope = apps.Scope.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<GalriRaDataAccessMp4Module>();
            builder.RegisterModule<GalriRaMp4V5Module>();
            builder.RegisterModule<OverlaysModule>();
            builder.RegisterModule<AppsOverlaysModule>();
            builder.RegisterModule<WindowsOverlaysModule>();
            builder.RegisterType<OverlayScopeResolver>().As<IOverlayScopeResolver>().InstancePerLifetimeScope();
            builder.RegisterType<OverlayScope>().As<IOverlayScope>();
            // Sentry's static HubAdapter satisfies any IHub dependency.
            builder.RegisterInstance(HubAdapter.Instance).As<IHub>();
            // the program's assembly, whose version the importer records
            builder.Register(_ => typeof(OspreyLayoutTests).Assembly);
        });
        using var mp4File = scope.Resolve<IMp4FileReader>().ReadFromFile(path);
        var outing = await scope.Resolve<IGalriRaRecordingImporter>().ImportAsync(scope.Resolve<IGalriRaFileParser>().Parse(mp4File));
        // the analysis session's spans, as the analysis page's overlays use them
        var session = scope.Resolve<IAnalysisSession>();
        // The same outing serves as both primary and datum, so both spans come from the one
        // recording.
        await session.UpdatePrimaryAndDatumSpansAsync(outing, outing);
        var spanContext = session.PrimarySpan.Value;

        // the vehicle make picks the brand's overlay modules
        Assert.True(scope.Resolve<IOverlayScopeResolver>().TryResolve(outing, out var overlayScope));
        // Declared before the container, so the owned overlay scope is disposed after the
        // container built from it.
        using var _ = overlayScope;
        using var container = overlayScope.Value.GetContainerFactory(s_layouts[layout]).Create(false);
        using var repository = scope.Resolve<DatumOverlayAnalysisDataProviderRepositoryFactory>()(spanContext, session.DatumSpan.Value);
        container.Value.Connect(repository.Value);

        var compositor = scope.Resolve<OverlayCompositorFactory<ICanvas>>()(container.Value);
        // 990x556 is the pixel size that relative bounds scale to, both here and in the
        // bottom-panel rectangle below.
        compositor.UpdateDimensions(new Size(990, 556));
        // Flattens each top-level overlay together with the overlays nested in its properties, so
        // composite panels are checked gauge by gauge.
        var overlays = Enumerable.Range(0, container.Value.Count).SelectMany(i => Leaves(container.Value[i].Overlay)).ToList();
        (Color[] Pixels, List<bool?> Checks) FrameAt(double seconds)
        {
            // Moves the cursor, renders the dirty overlays and composes onto a fresh bitmap. The
            // pixels are copied out before that bitmap is disposed, and Holds is applied to every
            // overlay, dropping the nulls.
            spanContext.OutingDataSpan.Cursor = TimeSpan.FromSeconds(seconds);
            compositor.RenderOverlaysIfDirty();
            using var frame = scope.Resolve<BitmapFactory>()(990, 556);
            using (var canvas = frame.CreateCanvas())
                compositor.Compose(canvas);
            var sample = SampleRecording.Sample(TimeSpan.FromSeconds(seconds));
            return (frame.Pixels.ToArray(), overlays.Select(o => Holds(o, sample)).Where(c => c is not null).ToList());
        }

        // braking at 11.25 s, full throttle at 13.75 s, at the same speed: the common overlays hold the
        // recording's values at the cursor
        var braking = FrameAt(11.25);
        var accelerating = FrameAt(13.75);
        // Every checked overlay must match in both frames, and at least five must be checked, so
        // an empty list of checks cannot pass.
        Assert.All(braking.Checks.Concat(accelerating.Checks), c => Assert.True(c));
        Assert.True(braking.Checks.Count >= 5);

        // the bottom panel holds the brake and throttle gauges: its pixels follow the pedals
        var b = container.Value[1].LayoutProperties.Bounds;
        // Relative bounds are scaled to pixels and rounded. A panel at Y 0.8 with height 0.2 would
        // start at row 445 (444.8 rounded) and be 111 rows tall.
        var bottom = Rectangle.Round(new RectangleF(b.X * 990, b.Y * 556, b.Width * 990, b.Height * 556));
        // Pixel indices are row-major, y * 990 + x, the order in which frame.Pixels is read.
        var changed = Enumerable.Range(bottom.Top, bottom.Height).SelectMany(y => Enumerable.Range(bottom.Left, bottom.Width).Select(x => y * 990 + x))
            .Count(i => braking.Pixels[i] != accelerating.Pixels[i]);
        // More than 1000 visible pixels shows that the layout drew something beyond the bottom
        // panel's changes.
        Assert.True(braking.Pixels.Count(p => p.A > 0) > 1000);
        Assert.True(changed > 100);
    }

    /// <summary>Whether a common overlay holds the sample's value (null for the brand's own overlays).</summary>
    private static bool? Holds(IOverlay overlay, double[] sample) => overlay switch
    {
        IVehicleSpeedOverlay speed => Math.Abs(speed.Speed - sample[2] * 3.6) < 0.1,
        ITachoOverlay tacho => Math.Abs(tacho.Rpm - sample[3] * 60 / (2 * Math.PI)) < 1,
        IGearOverlay gear => gear.Gear == sample[4],
        IThrottlePositionOverlay throttle => Math.Abs(throttle.Position - sample[5] * 100) < 0.5,
        IBrakePositionOverlay brake => Math.Abs(brake.Position - sample[6] * 100) < 0.5,
        IFrictionBubbleOverlay bubble => Math.Abs(bubble.LateralAcceleration - sample[8] / 9.80665) < 0.01,
        ITrackMapOverlay map => Math.Abs(((GpsPoint2D)map.Position).Latitude - sample[0]) < 1e-6,
        _ => null,
    };

    /// <summary>
    /// Depth-first with the parent before its children: it reads every public property typed as an
    /// IOverlay, skips nulls and recurses into the rest.
    /// </summary>
    private static IEnumerable<IOverlay> Leaves(IOverlay overlay) =>
        overlay.GetType().GetProperties().Where(p => typeof(IOverlay).IsAssignableFrom(p.PropertyType))
            .Select(p => (IOverlay)p.GetValue(overlay)).Where(o => o is not null).SelectMany(Leaves).Prepend(overlay);
}
