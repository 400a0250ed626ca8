/*
 * Configures the composite panel that combines the timers, elapsed-time and ambient-temperature
 * renderers. The constructor forwards the child renderers to the base, together with the panel's
 * width, paddings, heights, border width and colours. Two steps of the base drawing are then
 * customised. The background gets a blue top-to-bottom fade over the base fill, and the gradient
 * border runs vertically instead of using the base's positions.
 */
using System.Drawing;
using GalriRa.Drawing;

// ReSharper disable InconsistentNaming
namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.PerformanceTimersComposite;

public class PerformanceTimersCompositeOverlayRenderer : PerformanceTimersCompositeOverlayRendererBase
{
    /// <summary>
    /// Panel fill is black at alpha 179 of 255.
    /// </summary>
    private static readonly Color s_backgroundColor = Color.FromArgb(179, 0, 0, 0);
    
    /// <summary>
    /// Two stops shared by the border gradient and the background fade, each paired with a
    /// two-colour array.
    /// </summary>
    private static readonly float[] s_gradientStops = { 0f, 1f };
    
    private static readonly Color s_blueOpaque = Color.FromArgb(255, 26, 107, 156);
    /// <summary>
    /// Converts a percentage to an alpha value, rounded to the nearest whole number: 40 × 2.55 +
    /// 0.5 = 102.5, which truncates to 102. The same calculation for 20 gives 51.
    /// </summary>
    private static readonly Color s_blue40 = Color.FromArgb((int)(40 * 2.55f + .5f), 26, 107, 156);
    private static readonly Color s_blue20 = Color.FromArgb((int)(20 * 2.55f + .5f), 26, 107, 156);
    private static readonly Color s_blue0 = Color.FromArgb(0, 26, 107, 156);
    
    private const float s_width = 150;
    /// <summary>
    /// These match the row height and spacing in PerformanceTimersOverlayRenderer; the base
    /// receives them as separate arguments.
    /// </summary>
    private const float s_singleTimerHeight = 11.27f;
    private const float s_timersSpacing = 4.16f;
    private const float s_timersStartPadding = 30.7f;
    private const float s_bottomPadding = 5.8f;
    private const float s_elapsedTimeHeight = 15.5f;
    private const float s_elapsedTimeTopPadding = 5.5f;
    private const float s_borderWidth = 1.25f;
    private const float s_leftPadding = 6;
    private const float s_temperaturePadding = 1.7f;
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
            backgroundColor: s_backgroundColor, borderGradientColorStops: new[] { s_blueOpaque, s_blue40 },
            borderGradientStops: s_gradientStops,
            temperaturePadding: s_temperaturePadding,
            temperatureHeight: s_temperatureHeight)
    {
    }

    protected override void DrawBackground(ICanvas canvas, float x, float y, float height, float width)
    {
        // The base fill is drawn first, so the translucent fade from s_blue20 at the top edge to
        // fully transparent at the bottom tints it instead of being covered.
        base.DrawBackground(canvas, x, y, height, width);
        
        // Draw gradient overlay
        canvas.DrawLinearGradient(new RectangleF(x, y, width, height), new PointF(x, y), new PointF(x, y + height),
                                  new[] { s_blue20, s_blue0 }, s_gradientStops, TileMode.Clamp);
    }

    protected override (PointF Start, PointF End) GetGradientBorderPositions(float x, float y, float height, float width, float borderWidth,
        float offset = 0)
    {
        // Returns a vertical line at x 0, starting one border width below y and ending at the y
        // coordinate equal to height. The x, width and offset arguments do not affect the result.
        return (new PointF(0, y + borderWidth), new PointF(0, height));
    }
}
