/*
 * Draws a half-oval gauge that shows a position as a colored arc growing up from the lower end of
 * a 130° span, with a white needle at the arc's edge. Angles count from the top of an oval centred
 * at (0, 34.255): 0 is up, 90 is right and 180 is down, and every path is built around that
 * center. The ticks and outline are recorded once into m_fixedElements and replayed each frame.
 * RenderOverlay scales, optionally mirrors and places the drawing, then DrawValueElements adds the
 * fill, needle tail, shadow and needle for the current value. Subclasses supply GradientColors and
 * may remap the position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.GradientArcOverlay;

public abstract class GradientArcOverlayRenderer<TOverlay>
    : OverlayRendererBase<TOverlay>, IDisposable
    where TOverlay : class, IGradientPositionOverlay
{
    private const float s_fullOvalDiameter = 68.51f;
    private const float s_fullOvalRadius = 34.255f;

    private const float s_innerOvalDiameter = 51.13f;
    private const float s_innerOvalRadius = 25.565f;

    private const float s_gaugeOutlineStrokeWidth = 0.5f;
    private const float s_gaugeOutlineOuterRadius = 26.065f;

    private const int s_gaugeUpperAngleDeg = 35;
    private const int s_gaugeLowerAngleDeg = 165;
    /// <summary>
    /// Equals the angle taken by half of a 0.6-wide tick at the outline radius, 0.3 / 26.065 rad ≈
    /// 0.6595°, so widening the span by it reaches the outer sides of the end ticks.
    /// </summary>
    private const float s_gaugeTickAngleCorrectionDeg = 0.6594565f;

    private const float s_valueNeedleTickHeight = 8.15f;
    /// <summary>
    /// Half the tick correction: the angle taken by half of the 0.3-wide needle at the same radius.
    /// </summary>
    private const float s_valueNeedleAngleCorrectionDeg = 0.32972825f;

    private bool m_isDisposed;

    private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
    private readonly IPictureRecorder m_pictureRecorder;

    private readonly bool m_arcRight;
    private readonly float m_visibleWidth;

    private readonly IPicture m_fixedElements;

    private readonly IPath m_ovalClipPath;
    private readonly IPath m_innerFillPath;
    private readonly IPath m_innerFillOvalClipPath;
    private readonly IStyle m_innerFillStyle;

    private readonly IPath m_valueNeedleTickPath;
    private readonly IPath m_valueNeedleTailPath;
    private readonly IStyle m_valueNeedleTickStyle = new Style
    {
        Color = Color.White,
        FillStyle = FillStyle.Fill,
        AntiAlias = true
    };

    private readonly IPath m_valueArcPath;

    private static readonly Color s_gaugeLinesColor = Color.FromArgb(26, 107, 156);
    private static readonly IStyle s_arcStyle = new Style
    {
        FillStyle = FillStyle.Stroke,
        Color = s_gaugeLinesColor,
        StrokeWidth = s_gaugeOutlineStrokeWidth,
        AntiAlias = true
    };

    private static readonly IStyle s_tickStyle = new Style
    {
        FillStyle = FillStyle.Fill,
        Color = s_gaugeLinesColor,
        AntiAlias = true
    };
    private static readonly IReadOnlyList<Color> s_tickGradientColors = new List<Color>
    {
        s_gaugeLinesColor,
        Color.FromArgb(0, 26, 107, 156)
    };
    private static readonly IReadOnlyList<float> s_tickGradientColorPositions = new List<float>
    {
        0.5f,
        1f
    };

    private static readonly IReadOnlyList<Color> s_valueNeedleColors = new List<Color>
    {
        Color.White,
        Color.Transparent
    };
    private static readonly IReadOnlyList<float> s_valueNeedleTailColorPositions = new List<float>
    {
        0.7f,
        1f
    };
    private static readonly IReadOnlyList<float> s_valueNeedleTickColorPositions = new List<float>
    {
        0.8f,
        1f
    };

    private static readonly IReadOnlyList<float> s_valueArcColorPositions = new List<float>
    {
        0f,
        1f
    };

    protected abstract IReadOnlyList<Color> GradientColors { get; }

    protected GradientArcOverlayRenderer(
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        IPictureRecorder pictureRecorder,
        IImageFilterFactory imageFilterFactory,
        bool arcRight)
    {
        m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull(nameof(pathBuilderFactory));
        m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
        m_arcRight = arcRight;

        // The width runs from the oval's right edge to the inner-radius point at 165°, plus a 0.4
        // margin: 34.255 - 25.565 × sin 165° + 0.4 ≈ 34.255 - 6.617 + 0.4 ≈ 28.04. It has to be
        // set before MakeFixedElementsPicture, which records into a canvas of this width.
        m_visibleWidth = s_fullOvalRadius - s_innerOvalRadius * (float) Math.Sin(Qualefen.Data.Math.DegreesToRadians(s_gaugeLowerAngleDeg)) + 0.4f;
        m_fixedElements = MakeFixedElementsPicture();

        m_ovalClipPath = MakeSemiCirclePath(s_gaugeOutlineOuterRadius);
        m_valueArcPath = MakeSemiCirclePath(30.34f);

        const float innerFillWidth = 1.25f;
        m_innerFillStyle = new Style
        {
            Color = Color.White,
            ImageFilter = imageFilterFactory
                .ThrowIfNull(nameof(imageFilterFactory))
                .CreateDropShadowOnly(0f, 0f, 1f, 1f, Color.FromArgb(127, Color.Black)),
            FillStyle = FillStyle.Stroke,
            StrokeWidth = innerFillWidth,
            AntiAlias = true
        };

        // The 1.25 stroke centred at 26.69 spans 26.065 to 27.315, the same radius as
        // m_innerFillOvalClipPath. Once that clip is applied, only what the shadow filter spreads
        // past 27.315 stays visible.
        m_innerFillPath = MakeSemiCirclePath(s_gaugeOutlineOuterRadius + innerFillWidth / 2);
        m_innerFillOvalClipPath = MakeSemiCirclePath(s_gaugeOutlineOuterRadius + innerFillWidth);

        m_valueNeedleTailPath = MakeSemiCirclePath(s_gaugeOutlineOuterRadius + 0.4f);
        m_valueNeedleTickPath = MakeTickPath(0.3f, s_valueNeedleTickHeight, true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!m_isDisposed && disposing)
        {
            m_isDisposed = true;
            m_pictureRecorder.Dispose();
            m_fixedElements.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected override void RenderOverlay(TOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull(nameof(overlay));
        canvas.ThrowIfNull(nameof(canvas));

        var bounds = canvas.GetDeviceClipBounds();
        canvas.Save();

        // To preserve proportions we chose the most limiting side
        var normalizedFactor = Math.Min(bounds.Width / m_visibleWidth, bounds.Height / s_fullOvalDiameter);

        // The right-hand arc is right-aligned by shifting it by the spare width in local units.
        // Otherwise the negative horizontal factor mirrors it, and the -m_visibleWidth shift maps
        // local x to (28.04 - x) scaled, so the arc sits flush left, reversed.
        if (m_arcRight)
        {
            canvas.NormalizeBounds(bounds.Location, normalizedFactor);
            canvas.Translate(bounds.Width / normalizedFactor - m_visibleWidth, 0f);
        }
        else
        {
            canvas.NormalizeBounds(bounds.Location, -normalizedFactor, normalizedFactor);
            canvas.Translate(-m_visibleWidth, 0f);
        }

        canvas.DrawPicture(m_fixedElements);
        DrawValueElements(canvas, overlay);

        canvas.Restore();
    }

    /// <summary>
    /// Clamps to 0-100 and divides by 100; for example, 25 gives 0.25 and 150 gives 1.
    /// </summary>
    protected virtual float GetPositionFraction(double overlayPosition)
        => (float)(Math.Clamp(overlayPosition, 0.0, 100.0) / 100.0);
    private IPicture MakeFixedElementsPicture()
    {
        using var canvas = m_pictureRecorder.BeginRecording(new RectangleF(0, 0, m_visibleWidth, s_fullOvalDiameter));

        var marginalTickPath = MakeTickPath(0.6f, 3.43f);
        var valueTickPath = MakeTickPath(0.6f, 4.97f);

        canvas.Save();
        // Moves the oval center to x = 28.04 - 34.255 ≈ -6.22. The right edge then sits at
        // m_visibleWidth, and the inner-radius point at 165° lands 0.4 inside the left edge.
        canvas.Translate(m_visibleWidth - s_fullOvalRadius, 0);

        // There are ticks every 5° from 35° to 165°, 27 in all. Only the two end ticks are solid
        // and longer (4.97); the rest are 3.43 long and fade to transparent from halfway out.
        for (var tickAngle = s_gaugeUpperAngleDeg; tickAngle <= s_gaugeLowerAngleDeg; tickAngle += 5)
        {
            if (tickAngle is s_gaugeUpperAngleDeg or s_gaugeLowerAngleDeg)
                DrawTick(canvas, tickAngle, valueTickPath, s_tickStyle);
            else
                DrawTick(canvas, tickAngle, marginalTickPath, s_tickStyle, false, 3.43f, s_tickGradientColors, s_tickGradientColorPositions);
        }

        // The outline is a 0.5 stroke centred at 25.815, so it spans 25.565 to 26.065, where the
        // ticks start. The diamond clip trims it to the tick span widened by the correction.
        canvas.ClipPath(MakeDiamondPath(s_gaugeUpperAngleDeg - s_gaugeTickAngleCorrectionDeg, s_gaugeLowerAngleDeg + s_gaugeTickAngleCorrectionDeg), ClipOperation.Intersect, false);
        canvas.DrawPath(MakeSemiCirclePath(s_innerOvalRadius + s_gaugeOutlineStrokeWidth / 2), s_arcStyle);

        canvas.Restore();
        return m_pictureRecorder.EndRecording();
    }

    private void DrawValueElements(ICanvas canvas, TOverlay overlay)
    {
        // A fraction of 0 gives 165.66°, which is capped to 164.34°; 0.5 gives 100.66° and 1 gives
        // 35.66°. A smaller angle means a longer fill.
        var valueAngleDeg = s_gaugeLowerAngleDeg - GetPositionFraction(overlay.Position) * 130 + s_gaugeTickAngleCorrectionDeg; // 130 is the angular width of the L-Diamond
        valueAngleDeg = Math.Min(valueAngleDeg, s_gaugeLowerAngleDeg - s_gaugeTickAngleCorrectionDeg);

        canvas.Save();
        canvas.Translate(m_visibleWidth - s_fullOvalRadius, 0f);

        DrawFillsAndNeedleTail(canvas, valueAngleDeg);
        DrawValueNeedle(canvas, valueAngleDeg);

        canvas.Restore();
    }

    private void DrawFillsAndNeedleTail(ICanvas canvas, float valueUpperAngleDeg)
    {
        // The needle tail covers up to 50° below the value angle, but never past the capped lower
        // end at 164.34°.
        var valueLowerAngleDeg = Math.Min(valueUpperAngleDeg + 50f, s_gaugeLowerAngleDeg - s_gaugeTickAngleCorrectionDeg);

        canvas.Save();
        // Removing the inside of the outline radius and intersecting with the wedge from the value
        // angle to the lower end keep the fills in a band outside the outline, over the filled
        // range only.
        canvas.ClipPath(m_ovalClipPath, ClipOperation.Difference, true);
        canvas.ClipPath(MakeDiamondPath(valueUpperAngleDeg, s_gaugeLowerAngleDeg - s_gaugeTickAngleCorrectionDeg), ClipOperation.Intersect, true);

        // Adding 270 moves the top-based gauge angles into the sweep gradient's angle frame. The
        // stops put the gradient's ends at the value edge and just past the lower end.
        canvas.DrawSweepGradient(m_valueArcPath, new PointF(0, s_fullOvalRadius), GradientColors, s_valueArcColorPositions,
            TileMode.Clamp, valueUpperAngleDeg + 270f, s_gaugeLowerAngleDeg + s_gaugeTickAngleCorrectionDeg + 270f);

        canvas.DrawSweepGradient(m_valueNeedleTailPath, new PointF(0, s_fullOvalRadius), s_valueNeedleColors, s_valueNeedleTailColorPositions,
            TileMode.Clamp, valueUpperAngleDeg + 270f, valueLowerAngleDeg + 270f);

        // Clips add up, so the shadow also stays inside the value wedge set above.
        canvas.ClipPath(m_innerFillOvalClipPath, ClipOperation.Difference, true);
        canvas.DrawPath(m_innerFillPath, m_innerFillStyle);

        canvas.Restore();
    }

    private void DrawValueNeedle(ICanvas canvas, float valueAngleDeg)
    {
        // Shifting by the needle's half-angle puts its upper side on the value edge. The cap keeps
        // its lower side within 164.34°; for example, a value of 164.34° gives 164.01°.
        valueAngleDeg = Math.Min(valueAngleDeg + s_valueNeedleAngleCorrectionDeg, s_gaugeLowerAngleDeg - s_gaugeTickAngleCorrectionDeg - s_valueNeedleAngleCorrectionDeg);

        DrawTick(canvas, valueAngleDeg, m_valueNeedleTickPath, m_valueNeedleTickStyle, false, s_valueNeedleTickHeight, s_valueNeedleColors, s_valueNeedleTickColorPositions);
    }

    /// <summary>
    /// Builds the right half of a circle as two cubic Bézier quarter arcs, using the usual
    /// 0.5522848 control-point factor. yOffset puts every radius on the shared center (0, 34.255);
    /// for example, radius 26.065 runs from y 8.19 to 60.32. The path is open and runs from the top
    /// point round the right side to the bottom.
    /// </summary>
    private Path MakeSemiCirclePath(float radius)
    {
        var diameter = 2 * radius;
        var yOffset = s_fullOvalRadius - radius;
        var kappa = radius * 0.5522848f;

        using var pathBuilder = m_pathBuilderFactory.Invoke();
        return pathBuilder.Value
            .MoveTo(new PointF(0, yOffset))
            .CubicTo(new PointF(kappa, yOffset),
                new PointF(radius, radius - kappa + yOffset),
                new PointF(radius, radius + yOffset))
            .CubicTo(new PointF(radius, radius + kappa + yOffset),
                new PointF(kappa, diameter + yOffset),
                new PointF(0, diameter + yOffset))
            .Build();
    }

    /// <summary>
    /// Builds a quadrilateral: from the center to the lower-angle point on the full radius, out to
    /// (102.765, 34.255), then to the upper-angle point. Its two sides from the center follow the
    /// rays at the two angles, so as a clip it bounds drawing between them.
    /// </summary>
    private Path MakeDiamondPath(float upperAngleDeg, float lowerAngleDeg)
    {
        var lowerEdgeStart = new PointF(0, s_fullOvalRadius);
        var lowerEdgeEnd = new PointF((float)(s_fullOvalRadius * Math.Sin(Qualefen.Data.Math.DegreesToRadians(lowerAngleDeg))), s_fullOvalRadius * (float)(1 - Math.Cos(Qualefen.Data.Math.DegreesToRadians(lowerAngleDeg))));
        var upperEdgeEnd = new PointF(s_fullOvalDiameter + s_fullOvalRadius, s_fullOvalRadius);
        var upperEdgeStart = new PointF((float)(s_fullOvalRadius * Math.Sin(Qualefen.Data.Math.DegreesToRadians(upperAngleDeg))), s_fullOvalRadius * (float)(1 - Math.Cos(Qualefen.Data.Math.DegreesToRadians(upperAngleDeg))));

        using var pathBuilder = m_pathBuilderFactory.Invoke();
        return pathBuilder.Value
            .MoveTo(lowerEdgeStart)
            .LineTo(lowerEdgeEnd)
            .LineTo(upperEdgeEnd)
            .LineTo(upperEdgeStart)
            .Close()
            .Build();
    }

    /// <summary>
    /// The rectangle is the given width, centred on x = 0, and runs tickLength outward along +y
    /// from the outline radius 26.065. Unless strictStartPoint is set, it begins 0.1 inside that
    /// radius so it overlaps the outline stroke.
    /// </summary>
    private Path MakeTickPath(
        float tickWidth,
        float tickLength,
        bool strictStartPoint = false)
    {
        var yOffset = strictStartPoint ? 0f : s_gaugeOutlineStrokeWidth * -0.2f;

        using var pathBuilder = m_pathBuilderFactory.Invoke();
        return pathBuilder.Value
            .MoveTo(new PointF(-tickWidth / 2, s_gaugeOutlineOuterRadius + yOffset))
            .LineTo(new PointF(-tickWidth / 2, s_gaugeOutlineOuterRadius + tickLength))
            .LineTo(new PointF(tickWidth / 2, s_gaugeOutlineOuterRadius + tickLength))
            .LineTo(new PointF(tickWidth / 2, s_gaugeOutlineOuterRadius + yOffset))
            .Close()
            .Build();
    }

    private static void DrawTick(ICanvas canvas, float angleDeg, IPath path, IStyle style,
        bool isSolidTick = true, float tickHeight = 0f,
        IReadOnlyList<Color> colors = null, IReadOnlyList<float> colorPositions = null)
    {
        // Tick paths point along +y, that is, down. Rotating by 180 + angle about the oval center
        // turns them to the gauge angle; for example, 0° gives 180, so the tick points up.
        var rotationAngleDeg = 180 + angleDeg;
        canvas.Save();

        canvas.Translate(0, s_fullOvalRadius);
        canvas.RotateDegrees(rotationAngleDeg);

        if (isSolidTick)
            canvas.DrawPath(path, style);
        else
        {
            // The gradient runs from the tick's inner end to tickHeight outward. Callers pass the
            // path's own length, 3.43 or 8.15, so the stops span the whole tick.
            canvas.DrawLinearGradient(path, new PointF(0f, s_gaugeOutlineOuterRadius),
                new PointF(0f, s_gaugeOutlineOuterRadius + tickHeight), colors, colorPositions, TileMode.Clamp, style);
        }

        canvas.Restore();
    }
}
