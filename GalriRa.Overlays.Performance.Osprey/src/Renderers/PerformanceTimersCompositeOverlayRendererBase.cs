/*
 * Builds one panel from three child renderers: a stack of performance timers, an elapsed-time
 * readout and an ambient-temperature readout. They sit over a background rectangle with a gradient
 * border. Each frame, design units are scaled by the clip width over the design width. The panel
 * height is set from the number of timers with a completed run. Each child then renders inside its
 * own clipped rectangle between Save and Restore, so it cannot draw outside that area or leave
 * clipping behind. Subclasses supply the gradient endpoints, and the border stroke style is
 * rebuilt whenever the clip bounds change, so its width follows the scale.
 */
using System;
using System.Drawing;
using System.Linq;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public abstract class PerformanceTimersCompositeOverlayRendererBase : OverlayRendererBase<IPerformanceTimersCompositeOverlay>
{
    private readonly Func<IStyle> m_styleFactory;
    private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
    private readonly IStyle m_backgroundStyle;
    private IStyle? m_gradientStyle;
    private readonly IOverlayRenderer<IPerformanceTimersOverlay> m_performanceTimersRenderer;
    private readonly IOverlayRenderer<IElapsedTimeOverlay> m_elapsedTimeRenderer;
    private readonly IOverlayRenderer<IAmbientAirTemperatureOverlay> m_ambientAirTemperatureRenderer;
    private readonly Color[] m_borderGradientColorStops;
    private readonly float[] m_borderGradientStops;
    private readonly float m_borderWidth;
    
    private readonly float m_width;
    /// <summary>
    /// Height of the timer clip region. It is recomputed only when the number of current timer
    /// overlays changes, and that count is kept in m_overlayTimersCount.
    /// </summary>
    private float m_timersHeight;
    private readonly float m_elapsedTimeHeight;
    private readonly float m_elapsedTimeTopPadding;
    private readonly float m_borderHeightOffsetFactor;
    /// <summary>
    /// Starts as an empty rectangle, so the first frame with non-empty bounds rebuilds the border
    /// style.
    /// </summary>
    private RectangleF m_prevBounds = new(0, 0, 0, 0);
    private readonly float m_singleTimerHeight;
    private readonly float m_timersSpacing;
    private readonly float m_temperaturePadding;
    private readonly float m_temperatureHeight;
    private readonly float m_bottomPadding;
    private readonly float m_leftPadding;
    private readonly float m_timersStartPadding;
    private int m_overlayTimersCount;

    /// <summary>
    /// Called with unscaled border width and with the offset from DrawBorder, which is the height
    /// times the offset factor plus y.
    /// </summary>
    protected abstract (PointF Start, PointF End) GetGradientBorderPositions(float x, float y, float height, float width, float borderWidth, float offset = 0f);
    
    protected PerformanceTimersCompositeOverlayRendererBase(
        IOverlayRenderer<IPerformanceTimersOverlay> performanceTimersRenderer,
        IOverlayRenderer<IElapsedTimeOverlay> elapsedTimeRenderer,
        IOverlayRenderer<IAmbientAirTemperatureOverlay> ambientAirTemperatureRenderer,
        Func<IStyle> styleFactory, 
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        float width, 
        float singleTimerHeight, 
        float timersSpacing, 
        float timersStartPadding,
        float bottomPadding,
        float elapsedTimeHeight,
        float elapsedTimeTopPadding,
        float borderWidth, 
        float temperaturePadding, 
        float temperatureHeight,
        Color backgroundColor, 
        Color[] borderGradientColorStops,
        float[] borderGradientStops,
        float leftPadding = 0f,
        float borderHeightOffsetFactor = 0f)
    {
        m_performanceTimersRenderer = performanceTimersRenderer.ThrowIfNull();
        m_elapsedTimeRenderer = elapsedTimeRenderer.ThrowIfNull();
        m_ambientAirTemperatureRenderer = ambientAirTemperatureRenderer.ThrowIfNull();
        m_styleFactory = styleFactory.ThrowIfNull();
        m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull();
        // default(FillStyle) is the enum's zero value, and the background gets a stroke width of
        // 0.
        m_backgroundStyle = CreateStyle(default(FillStyle), backgroundColor, 0);
        // Placeholder border style with the unscaled width and no anti-aliasing. It is replaced on
        // the first render whose bounds differ from m_prevBounds.
        m_gradientStyle = CreateStyle(FillStyle.Stroke, Color.White, borderWidth, false);
        m_width = width;
        m_singleTimerHeight = singleTimerHeight;
        m_timersSpacing = timersSpacing;
        m_timersStartPadding = timersStartPadding;
        m_bottomPadding = bottomPadding;
        m_elapsedTimeHeight = elapsedTimeHeight;
        m_elapsedTimeTopPadding = elapsedTimeTopPadding;
        m_borderWidth = borderWidth;
        m_borderGradientColorStops = borderGradientColorStops;
        m_borderGradientStops = borderGradientStops;
        m_borderHeightOffsetFactor = borderHeightOffsetFactor;
        m_leftPadding = leftPadding;
        m_temperatureHeight = temperatureHeight;
        m_temperaturePadding = temperaturePadding;
    }

    protected override void RenderOverlay(IPerformanceTimersCompositeOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull();
        canvas.ThrowIfNull();
        
        RectangleF bounds = canvas.GetDeviceClipBounds();
        
        float overlayTimersHeight = CalculateCurrentTimerHeight(overlay.PerformanceTimersOverlay);
        
        // Example in design units: start padding 10, two completed timers of 30 with spacing 5
        // (65), temperature padding 5, temperature height 20 and bottom padding 10 give 110 before
        // scaling.
        var overlayHeight = m_timersStartPadding + overlayTimersHeight + m_temperaturePadding + m_temperatureHeight + m_bottomPadding;

        // Since we can't have static height for the timers overlay, we have to recalculate height of the background 
        // every time where there are more/less performance overlays
        if (overlay.PerformanceTimersOverlay.CurrentOverlays.Count != m_overlayTimersCount)
        {
            m_overlayTimersCount = overlay.PerformanceTimersOverlay.CurrentOverlays.Count;
            // Counts every current timer overlay, not only completed ones. For example, 3 timers
            // of 30 with spacing 5 give 100.
            m_timersHeight = (m_overlayTimersCount * m_singleTimerHeight) + (m_overlayTimersCount - 1) * m_timersSpacing;
        }
        
        // Scale derived from the width, for example a clip width of 200 over a design width of 100
        // gives 2.
        float textYNormalized = bounds.Width / m_width;
        
        // Update background gradient Border if bounds update
        if (!bounds.Equals(m_prevBounds))
        {
            m_gradientStyle = CreateStyle(FillStyle.Stroke, Color.White, textYNormalized * m_borderWidth, false);
            m_prevBounds = bounds;
        }

        // Background and border are drawn before the children, so the children paint on top.
        DrawBackground(canvas, bounds.X, bounds.Y, overlayHeight * textYNormalized, bounds.Width);
        DrawBorder(canvas, bounds.X, bounds.Y, overlayHeight * textYNormalized, bounds.Width);
        
        // Timers
        canvas.Save();
        
        // The timer region is inset by the scaled left padding on both sides.
        var performanceTimerBounds = new RectangleF(
            m_leftPadding * textYNormalized + bounds.X, 
            m_timersStartPadding * textYNormalized + bounds.Y, 
            bounds.Width - 2 * m_leftPadding * textYNormalized, 
            m_timersHeight * textYNormalized);
        
        canvas.ClipRect(performanceTimerBounds);
        
        m_performanceTimersRenderer.Render(overlay.PerformanceTimersOverlay, canvas);
        
        canvas.Restore();
        
        
        // Elapsed time
        canvas.Save();
        
        // The elapsed-time region starts at the left edge and is placed by its own top padding,
        // independent of the timers. Its width is reduced by the left padding once.
        var elapsedTimerBounds = new RectangleF(
            bounds.X, 
            m_elapsedTimeTopPadding * textYNormalized + bounds.Y, 
            bounds.Width - m_leftPadding * textYNormalized, 
            m_elapsedTimeHeight * textYNormalized);
        
        canvas.ClipRect(elapsedTimerBounds);
        
        m_elapsedTimeRenderer.Render(overlay.ElapsedTimeOverlay, canvas);
        
        canvas.Restore();
        
        // Temperature
        canvas.Save();
        
        // The temperature region is placed below the height of completed timers rather than
        // m_timersHeight, so it moves as runs complete.
        var temperatureBounds = new RectangleF(
            m_leftPadding * textYNormalized + bounds.X, 
            (m_timersStartPadding + overlayTimersHeight + m_temperaturePadding) * textYNormalized + bounds.Y, 
            bounds.Width - (m_leftPadding * textYNormalized), 
            m_temperatureHeight * textYNormalized);
        
        canvas.ClipRect(temperatureBounds);
        
        m_ambientAirTemperatureRenderer.Render(overlay.AmbientAirTemperatureOverlay!, canvas);
        
        canvas.Restore();
    }

    protected virtual void DrawBackground([ValidatedNotNull] ICanvas canvas, float x, float y, float height, float width) 
    {
        canvas.ThrowIfNull().DrawRectangle(new RectangleF(x, y, width, height), m_backgroundStyle);
    }

    private void DrawBorder(ICanvas canvas, float x, float y, float height, float width)
    {
        // The offset is a fraction of the scaled height, measured from the top edge.
        float offset = (height * m_borderHeightOffsetFactor) + y;
        var (start, end) = GetGradientBorderPositions(x, y, height, width, m_borderWidth, offset);
        canvas.DrawLinearGradient(CreateBorderPath(x, y, height, width), start, end, m_borderGradientColorStops, m_borderGradientStops, TileMode.Clamp, m_gradientStyle!);
    }

    private Path CreateBorderPath(float x, float y, float height, float width)
    {
        // Insets each corner by half the unscaled border width, so a stroke of that width centred
        // on the path stays inside the rectangle.
        float halfBorder = m_borderWidth / 2;
        // The owned builder is disposed when the method returns, after Build has produced the
        // path.
        using var pathBuilder = m_pathBuilderFactory();
        
        return pathBuilder.Value
            .MoveTo(new PointF(x + halfBorder, y + halfBorder)) // Top-Left
            .LineTo(new PointF(width + x - halfBorder, y + halfBorder)) // Top-Right Corner
            .LineTo(new PointF(width + x - halfBorder, height + y - halfBorder)) // Bottom-Right Corner
            .LineTo(new PointF(x + halfBorder, height + y - halfBorder)) // Bottom-Left
            .Close() // Connect back to Top-Left
            .Build();
    }

    private IStyle CreateStyle(FillStyle fillStyle, Color color, float strokeWidth, bool antiAlias = true)
    {
        var style = m_styleFactory();
        style.FillStyle = fillStyle;
        style.Color = color;
        style.StrokeWidth = strokeWidth;
        style.AntiAlias = antiAlias;
        
        return style;
    }

    /// <summary>
    /// Counts the timers whose run has a non-zero duration and whose last completed event is not
    /// after the overlay's current time. Timers with no run or no duration are skipped.
    /// </summary>
    private float CalculateCurrentTimerHeight(IPerformanceTimersOverlay overlay)
    {
        var timerOverlays = overlay.CurrentOverlays.OrderBy(o => o.CurrentDragRun?.LastCompletedEvent).ToList();
  
        int timerCount = 0;
        foreach (var timerOverlay in timerOverlays)
        {
            if(timerOverlay.CurrentDragRun is not {} dragRun)
                continue;
            
            if(dragRun.Duration is not {} duration)
                continue;

            if(duration == TimeSpan.Zero)
                continue;
         
            var lastCompletedEvent = dragRun.LastCompletedEvent;

            if(overlay.CurrentTime >= lastCompletedEvent)
                timerCount++;
     
        }
        
        // Example: 2 counted timers give 2 × timer height + 1 × spacing.
        return timerCount * m_singleTimerHeight + (timerCount-1) * m_timersSpacing;
    }
}
