/*
 * Configures the shared gradient-arc renderer for throttle position. The arc is drawn on the right
 * (arcRight true), with a blue gradient running from transparent through 15 percent to 50 percent
 * opacity. Unlike the brake renderer, this class does not override GetPositionFraction, so the
 * base class's mapping from position to fill applies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.GradientArcOverlay;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.SportThrottle;

public class SportThrottleOverlayRenderer : GradientArcOverlayRenderer<IThrottlePositionOverlay>
{
    private static readonly Color s_opaque = Color.FromArgb(0.5f.ToOpacity(), 48, 156, 250);
    private static readonly Color s_thirty = Color.FromArgb(0.15f.ToOpacity(), 48, 156, 250);
    private static readonly Color s_transparent = Color.FromArgb(0, 48, 156, 250);

    /// <summary>
    /// Listed in the same transparent-to-opaque order as the brake renderer's colours.
    /// </summary>
    private static readonly IReadOnlyList<Color> s_gradientColors = new List<Color>
    {
        s_transparent,
        s_thirty,
        s_opaque,
    };

    public SportThrottleOverlayRenderer(PictureFactory pictureFactory,
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        IPictureRecorder pictureRecorder) :
        base(pictureFactory, pathBuilderFactory, pictureRecorder, arcRight: true)
    {
    }

    protected override IReadOnlyList<Color> GradientColors => s_gradientColors;
}
