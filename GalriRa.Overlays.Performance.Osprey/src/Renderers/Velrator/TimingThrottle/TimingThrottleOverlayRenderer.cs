/*
 * Supplies a three-stop gradient to the shared gradient bar renderer for the throttle bar; with no
 * GetPositionFraction override, the base class mapping from throttle position to fill is used.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimingThrottle;

/// <summary>
/// An overlay renderer that renders throttle position using a vertical bar fill and gradient on linear scale.
/// </summary>
public class TimingThrottleOverlayRenderer : GradientBarOverlayRendererBase<IThrottlePositionOverlay>
{
    private static readonly Color s_opaque = Color.FromArgb(255, 48, 156, 250);      // #309CFA
    /// <summary>
    /// All three stops share one RGB value and differ only in alpha: 255, 102 (40%) and 0.
    /// </summary>
    private static readonly Color s_forty = Color.FromArgb(102, 48, 156, 250);       // #309CFA @ 40%
    private static readonly Color s_transparent = Color.FromArgb(0, 48, 156, 250);     // #309CFA @ 0%

    private readonly Collection<Color> m_gradientColors = new();

    public TimingThrottleOverlayRenderer(Func<IStyle> styleFactory,
                                         Func<Owned<IPathBuilder>> pathBuilderFactory,
                                         Owned<IPictureRecorder> pictureRecorder) : base(styleFactory, pathBuilderFactory, pictureRecorder)
    {
        // Insertion order sets the stop order, from opaque first to fully transparent last.
        m_gradientColors.Add(s_opaque);
        m_gradientColors.Add(s_forty);
        m_gradientColors.Add(s_transparent);
    }

    protected override Collection<Color> GradientColors => m_gradientColors;
}
