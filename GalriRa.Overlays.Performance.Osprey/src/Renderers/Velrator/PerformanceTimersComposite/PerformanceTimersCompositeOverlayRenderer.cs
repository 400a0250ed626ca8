/*
 * Sets up the composite panel that combines the timers list, an elapsed-time readout and an
 * ambient air temperature readout. It passes the three child renderers, the style and path-builder
 * factories, and every size, padding and colour to the base class, which does the layout and
 * drawing. The panel is 169 wide with a translucent black background. Its border is stroked with a
 * four-stop gradient that fades from transparent to white and back to transparent. The only
 * behaviour overridden here is where that border gradient starts and ends.
 */
using System;
using System.Drawing;
using Autofac.Features.OwnedInstances;
using GalriRa.Overlays.Layout;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Osprey.Overlays;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.PerformanceTimersComposite;

public class PerformanceTimersCompositeOverlayRenderer : PerformanceTimersCompositeOverlayRendererBase
{
    /// <summary>
    /// Alpha 153 of 255 gives black at about 60 percent opacity.
    /// </summary>
    private static readonly Color s_backgroundColor = Color.FromArgb(153, 0, 0, 0);
    /// <summary>
    /// Positions along the border gradient, paired one-to-one with the four colours built in the
    /// constructor. The border is transparent at 0, solid white from about 0.315 to 0.689, and
    /// transparent again at 1.
    /// </summary>
    private static readonly float[] s_borderGradientStops = { 0.0f, 0.31486f, 0.68877f, 1.0f };
    private static readonly Color s_whiteStrokeColor = Color.FromArgb(255, 255, 255);
    private static readonly Color s_transparentStrokeColor = Color.FromArgb(0, 255, 255, 255);

    private const float s_width = 169;
    private const float s_singleTimerHeight = 18;
    private const float s_timersSpacing = 3;
    private const float s_timersStartPadding = 43.91f;
    private const float s_bottomPadding = 6.5f;
    private const float s_elapsedTimeHeight = 19;
    private const float s_elapsedTimeTopPadding = 12.5f;
    private const float s_borderWidth = 0.5f;
    private const float s_leftPadding = 5;
    private const float s_borderHeightOffsetFactor = 0.13038f;
    private const float s_temperaturePadding = 6;
    private const float s_temperatureHeight = 13;

    public PerformanceTimersCompositeOverlayRenderer(
        IOverlayRenderer<IPerformanceTimersOverlay> performanceTimersRenderer,
        IOverlayRenderer<IElapsedTimeOverlay> elapsedTimeRenderer,
        IOverlayRenderer<IAmbientAirTemperatureOverlay> ambientAirTemperatureRenderer,
        Func<IStyle> styleFactory,
        Func<Owned<IPathBuilder>> pathBuilderFactory)
        : base(performanceTimersRenderer, elapsedTimeRenderer, ambientAirTemperatureRenderer, styleFactory,
            pathBuilderFactory, width: s_width, singleTimerHeight: s_singleTimerHeight, timersSpacing: s_timersSpacing,
            timersStartPadding: s_timersStartPadding, bottomPadding: s_bottomPadding,
            elapsedTimeHeight: s_elapsedTimeHeight, elapsedTimeTopPadding: s_elapsedTimeTopPadding,
            borderWidth: s_borderWidth, leftPadding: s_leftPadding,
            backgroundColor: s_backgroundColor, borderGradientColorStops:
            new[]
            {
                s_transparentStrokeColor,
                s_whiteStrokeColor,
                s_whiteStrokeColor,
                s_transparentStrokeColor
            },
            borderGradientStops: s_borderGradientStops,
            borderHeightOffsetFactor: s_borderHeightOffsetFactor,
            temperaturePadding: s_temperaturePadding,
            temperatureHeight: s_temperatureHeight)
    {
    }

    /// <summary>
    /// Runs the gradient diagonally from the left edge at the bottom, (0, height + offset), to the
    /// right edge near the top, (width + x + offset, borderWidth + y + offset). The start x ignores
    /// both x and offset. Example: x 0, y 0, height 100, width 169, borderWidth 0.5 and offset 0
    /// give a line from (0, 100) to (169, 0.5).
    /// </summary>
    protected override (PointF Start, PointF End) GetGradientBorderPositions(float x, float y, float height, float width,
        float borderWidth, float offset = 0)
    {
        return (new PointF(0, height + offset), new PointF(width + x + offset, borderWidth + y + offset));
    }
}
