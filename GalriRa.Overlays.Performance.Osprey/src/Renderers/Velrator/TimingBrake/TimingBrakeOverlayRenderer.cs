using System;
using System.Collections.ObjectModel;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimingBrake;

/// <summary>
/// An overlay renderer that renders brake position using a vertical bar fill and gradient on linear scale.
/// </summary>
public class TimingBrakeOverlayRenderer : GradientBarOverlayRendererBase<IBrakePositionOverlay>
{
    /// <summary>
    /// The same three-stop fade as the throttle bar, in red.
    /// </summary>
    private static readonly Color s_opaque = Color.FromArgb(255, 237, 46, 48);      // #ED2E30
    private static readonly Color s_forty = Color.FromArgb(102, 237, 46, 48);       // #ED2E30 @ 40%
    private static readonly Color s_transparent = Color.FromArgb(0, 237, 46, 48);     // #ED2E30 @ 0%

    private Collection<Color> m_gradientColors = new ();

    public TimingBrakeOverlayRenderer(Func<IStyle> styleFactory,
                                      Func<Owned<IPathBuilder>> pathBuilderFactory,
                                      Owned<IPictureRecorder> pictureRecorder) : base(styleFactory, pathBuilderFactory, pictureRecorder)
    {
        m_gradientColors.Add(s_opaque);
        m_gradientColors.Add(s_forty);
        m_gradientColors.Add(s_transparent);
    }

    protected override Collection<Color> GradientColors => m_gradientColors;

    /// <summary>
    /// Input is a percentage. Doubling it means 50% brake fills the bar: 25 gives 0.5, and 60 or
    /// more gives 1.0. Negative values clamp to 0.
    /// </summary>
    protected override float GetPositionFraction(double overlayPosition)
    {
        // Brake gauge reaches its max value at 50% brake position.
        return (float)(Math.Clamp(overlayPosition * 2, 0, 100) / 100);
    }
}
