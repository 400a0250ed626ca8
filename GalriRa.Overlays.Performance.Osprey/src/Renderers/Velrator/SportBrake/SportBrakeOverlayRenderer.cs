/*
 * Configures the shared gradient-arc renderer for brake position. The arc is drawn on the left
 * (arcRight false), with a red gradient running from transparent through 15 percent to 50 percent
 * opacity. It also overrides how a raw brake position becomes the arc's fill fraction.
 */
using System.Collections.Generic;
using System.Drawing;
using Autofac.Features.OwnedInstances;
using System;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.GradientArcOverlay;
using GalriRa.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.SportBrake;

public class SportBrakeOverlayRenderer : GradientArcOverlayRenderer<IBrakePositionOverlay>
{
    private static readonly Color s_opaque = Color.FromArgb(0.5f.ToOpacity(), 237, 46, 48);
    private static readonly Color s_thirty = Color.FromArgb(0.15f.ToOpacity(), 237, 46, 48);
    private static readonly Color s_transparent = Color.FromArgb(0, 237, 46, 48);

    private static readonly IReadOnlyList<Color> s_gradientColors = new List<Color>
    {
        s_transparent,
        s_thirty,
        s_opaque,
    };

    public SportBrakeOverlayRenderer(PictureFactory pictureFactory,
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        IPictureRecorder pictureRecorder) :
        base(pictureFactory, pathBuilderFactory, pictureRecorder, arcRight: false)
    {
    }

    protected override IReadOnlyList<Color> GradientColors => s_gradientColors;

    /// <summary>
    /// Doubles the position and clamps it to 0–100 before dividing by 100, so any input of 50 or
    /// more fills the whole arc. Example: 30 gives 60 / 100 = 0.6; -5 gives 0.
    /// </summary>
    protected override float GetPositionFraction(double overlayPosition)
    {
        var scaledPosition = Math.Clamp(overlayPosition * 2, 0, 100);
        return (float) (scaledPosition / 100);
    }
}
