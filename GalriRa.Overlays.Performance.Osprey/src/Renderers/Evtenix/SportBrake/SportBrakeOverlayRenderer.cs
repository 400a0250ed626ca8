/*
 * Draws the brake position on the shared gradient arc gauge, using a red gradient from opaque to
 * alpha 0xCC. It passes false as the base's last constructor flag, where the throttle gauge passes
 * true. It overrides how the overlay value becomes an arc fraction: the value is doubled, clamped
 * to 0–100 and divided by 100. For example, 30 becomes 0.6, 60 is clamped to 1, and negative
 * values become 0.
 */
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.GradientArcOverlay;
using Autofac.Features.OwnedInstances;

// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SportBrake;

public class SportBrakeOverlayRenderer : GradientArcOverlayRenderer<IBrakePositionOverlay>
{
    /// <summary>
    /// The three-argument FromArgb gives opaque red; s_eighty is the same red at alpha 0xCC.
    /// </summary>
    private static readonly Color s_opaque = Color.FromArgb(0xFF, 0, 0);
    private static readonly Color s_eighty = Color.FromArgb(0xCC, 0xFF, 0, 0);

    private static readonly IReadOnlyList<Color> s_gradientColors = new List<Color>
    {
        s_opaque, s_eighty
    };

    protected override IReadOnlyList<Color> GradientColors => s_gradientColors;

    public SportBrakeOverlayRenderer(
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        IPictureRecorder pictureRecorder,
        IImageFilterFactory imageFilterFactory)
        : base(pathBuilderFactory, pictureRecorder, imageFilterFactory, false)
    {
    }

    /// <summary>
    /// The brake position gets propagated as a 0-50 overlay,
    /// so multiply by two and return the fraction.
    /// </summary>
    protected override float GetPositionFraction(double overlayPosition)
        => (float) (Math.Clamp(overlayPosition * 2, 0, 100) / 100d);
}
