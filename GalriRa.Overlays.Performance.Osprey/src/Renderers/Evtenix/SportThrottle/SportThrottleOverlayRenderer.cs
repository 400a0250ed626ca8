/*
 * Draws the throttle position on the shared gradient arc gauge, using a blue gradient from opaque
 * to alpha 0xCC. It passes true as the base's last constructor flag, where the brake gauge passes
 * false. Unlike the brake renderer, it keeps the base's mapping from overlay value to arc
 * fraction.
 */
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.GradientArcOverlay;
using Autofac.Features.OwnedInstances;

// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SportThrottle;

/// <summary>
/// Renders an arc style throttle position gauge.
/// </summary>
public class SportThrottleOverlayRenderer : GradientArcOverlayRenderer<IThrottlePositionOverlay>
{
    private static readonly Color s_opaque = Color.FromArgb(39, 147, 213);
    private static readonly Color s_eighty = Color.FromArgb(0xCC, 39, 147, 213);

    private static readonly IReadOnlyList<Color> s_gradientColors = new List<Color>
    {
        s_opaque, s_eighty
    };

    protected override IReadOnlyList<Color> GradientColors => s_gradientColors;

    public SportThrottleOverlayRenderer(
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        IPictureRecorder pictureRecorder,
        IImageFilterFactory imageFilterFactory)
        : base(pathBuilderFactory, pictureRecorder, imageFilterFactory, true)
    {
    }
}
