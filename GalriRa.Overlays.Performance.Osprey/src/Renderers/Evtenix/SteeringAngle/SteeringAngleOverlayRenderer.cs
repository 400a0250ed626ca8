/*
 * Draws a steering angle gauge in a 59.39 by 49.09 design space, scaled to the canvas clip. The
 * static arc is four concentric circles stroked with sweep gradients over 135 to 405 degrees. It
 * is recorded into a picture on the first render and replayed afterwards. Each render clamps the
 * angle to ±300, with NaN becoming 0. It then draws a sweep gradient from the 270 degree top of
 * the arc toward the needle, the needle over its red blur, and the degree text through the base's
 * DrawDegrees. Dispose releases the owned picture recorder.
 */
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SteeringAngle;

/// <summary>
/// Renders an arc style steering angle gauge and corresponding text.
/// </summary>
public class SteeringAngleOverlayRenderer : SteeringAngleOverlayRendererBase, IDisposable
{
    /// <summary>
    /// Set on the first disposing call, so a second Dispose does not dispose the recorder again.
    /// </summary>
    private bool m_isDisposed;

    /// <summary>
    /// Outer ring colours, paired by index with s_outerArcColorPositions. They are transparent at
    /// both ends and solid white from 0.25 to 0.45.
    /// </summary>
    private static readonly IReadOnlyList<Color> s_outerArcColors = new List<Color>
    {
        Color.Transparent, Color.White, Color.White, Color.Transparent
    };

    private static readonly IReadOnlyList<float> s_outerArcColorPositions = new List<float> { 0f, .25f, .45f, 1f };

    private static readonly IReadOnlyList<Color> s_innerArcsColors = new List<Color>
    {
        Color.Transparent, Color.White, Color.Transparent
    };

    /// <summary>
    /// Peaks at the middle of the sweep and fades to transparent at both ends of the two thin inner
    /// rings.
    /// </summary>
    private static readonly IReadOnlyList<float> s_innerArcsColorPositions = new List<float> { 0f, .5f, 1f };

    private static readonly Color s_innerArcGradientFillGreyTransparent = Color.FromArgb(0, 151, 151, 151);
    private static readonly Color s_innerArcGradientFillGrey = Color.FromArgb(151, 151, 151);

    /// <summary>
    /// A grey band that fades in over the first 0.2 of the sweep and out over the last 0.2.
    /// </summary>
    private static readonly IReadOnlyList<Color> s_innerArcGradientFillColors = new List<Color>
    {
        s_innerArcGradientFillGreyTransparent,
        s_innerArcGradientFillGrey,
        s_innerArcGradientFillGrey,
        s_innerArcGradientFillGreyTransparent
    };

    private static readonly IReadOnlyList<float> s_innerArcGradientFillColorPositions =
        new List<float> { 0f, .2f, .8f, 1f };

    private static readonly Color s_needleRed = Color.FromArgb(229, 13, 52);
    private static readonly Color s_needleRedTransparent = Color.FromArgb(0, 229, 13, 52);

    /// <summary>
    /// The repeated positions 0.075 and 0.3 make hard stops. The needle is transparent up to 7.5%
    /// of its length, white to 30%, red to 90%, then fades to transparent red at the inner end.
    /// </summary>
    private static readonly IReadOnlyList<Color> s_needleColors = new List<Color>
    {
        Color.Transparent, Color.Transparent, Color.White, Color.White, s_needleRed, s_needleRed, s_needleRedTransparent
    };

    private static readonly IReadOnlyList<float> s_needleColorPositions =
        new List<float> { 0f, .075f, .075f, .3f, .3f, .9f, 1f };

    /// <summary>
    /// Needle red at alpha 217, fading to fully transparent along the blur line.
    /// </summary>
    private static readonly Color s_needleRedTransparent80 = Color.FromArgb(217, 229, 13, 52);

    private static readonly IReadOnlyList<Color> s_needleBlurColors = new List<Color>
    {
        s_needleRedTransparent80, s_needleRedTransparent
    };

    private static readonly IReadOnlyList<float> s_needleBlurColorPositions = new List<float> { 0f, 1f };
    private static readonly IReadOnlyList<float> s_needleGradientColorPositions = new List<float> { 0f, 1f };

    /// <summary>
    /// Gauge centre at (29.695, 29.695), the middle of the 59.39-wide square; every circle and
    /// sweep gradient uses it.
    /// </summary>
    private static readonly PointF s_circleMidpoint = new(59.39f / 2, 59.39f / 2);

    /// <summary>
    /// Used when the angle is positive. The sweep then runs from 270 to the needle, so the faint
    /// white sits at the top of the arc and full white at the needle. Instance initializers run
    /// after static ones, so s_needleGradientWhiteTransparent, declared below, is already set here.
    /// </summary>
    private readonly List<Color> m_clocklockwiseColours = new()
    {
        s_needleGradientWhiteTransparent, Color.White
    };

    /// <summary>
    /// Reversed for negative angles, where the sweep starts at the needle angle and ends at 270,
    /// keeping full white on the needle side.
    /// </summary>
    private readonly List<Color> m_antiClockwiseColours = new()
    {
        Color.White, s_needleGradientWhiteTransparent
    };

    /// <summary>
    /// White at alpha 38.
    /// </summary>
    private static readonly Color s_needleGradientWhiteTransparent = Color.FromArgb(38, 255, 255, 255);

    private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
    /// <summary>
    /// Owned by this renderer and released in Dispose; the same recorder builds m_picture.
    /// </summary>
    private readonly Owned<IPictureRecorder> m_pictureRecorder;
    private readonly IStyle m_needleStyle;
    private readonly IStyle m_needleBlurStyle;
    private readonly IStyle m_needleGradientStyle;

    /// <summary>
    /// Null until the first RenderOverlay, which records the static arc once and reuses it for
    /// every later frame.
    /// </summary>
    private IPicture? m_picture;
    /// <summary>
    /// Built on the first DrawNeedleGradient call and reused afterwards.
    /// </summary>
    private IPath m_needleGradientPath;

    /// <summary>
    /// Design size; RenderOverlay divides the clip size by these values to get its scale.
    /// </summary>
    private const float s_width = 59.39f;
    private const float s_height = 49.09f;

    // Text drawing constants

    // 13pt works out as just under 17px...
    private const float s_angleFontSizePts = 13f;

    private const float s_strokeWidth = 1.25f;

    // Drop shadow
    private const float s_dropShadowDX = 0f;
    /// <summary>
    /// The shadow is offset 1 unit down with no horizontal offset and zero blur sigma; these values
    /// are only passed to the base.
    /// </summary>
    private const float s_dropShadowDY = 1f;
    private const float s_dropShadowSigmaX = 0f;
    private const float s_dropShadowSigmaY = 0f;

    // Steering angle limits
    private const int s_minAngle = -300;
    /// <summary>
    /// Input range for the needle; values outside it are clamped, so 450 draws as 300.
    /// </summary>
    private const int s_maxAngle = 300;
    private const int s_defaultAngle = 0;

    // Start, end and midpoint angles of the gauge arc (135-405 deg)
    private const float s_clockwiseAngleCutoff = 135;
    /// <summary>
    /// InterpolateNumber moves a positive (clockwise) angle from 270 toward 405 and a negative one
    /// toward 135, each at most 135 degrees from the midpoint.
    /// </summary>
    private const float s_antiClockwiseAngleCutoff = 405;
    private const float s_arcMidpointAngle = 270;

    // needle calculation constants
    private const float s_innerCircleFillRadius = 24.75f;
    /// <summary>
    /// Blur sigma given to the mask filter for the red needle blur.
    /// </summary>
    private const float s_needleBlurFactor = .4f;
    /// <summary>
    /// Radius of the circle, centred at (29.68, 29.68), on which CalculateLinePoints places the
    /// outer end of the needle.
    /// </summary>
    private const double s_lineArcRadius = 29.68;
    /// <summary>
    /// Divisor that maps input degrees to needle rotation. π × 300 / 400 = 0.75π, so the clamp
    /// limit of 300 turns the needle 135 degrees, the same span InterpolateNumber gives the sweep.
    /// </summary>
    private const int s_angleRange = 400;
    /// <summary>
    /// Distance from the outer needle point toward the centre, used for the blur line's inner end.
    /// </summary>
    private const double s_needleHeight = 26;

    // Gauge construction constants
    private const float s_outerCircleRadius = 28.8f;

    /// <summary>
    /// Radii of the two thin inner rings, both drawn with s_innerArcsColors.
    /// </summary>
    private const float s_outerInnerCircleRadius = 26.98f;
    private const float s_innerInnerCircleRadius = 22.525f;

    // Stroke widths
    private const float s_needleStrokeWidth = 1.4f;
    private const float s_needleBlurStrokeWidth = 1.3f;
    /// <summary>
    /// A wide stroke, so the sweep gradient that follows the needle appears as a band over the
    /// inner fill ring.
    /// </summary>
    private const float s_needleGradientStrokeWidth = 4.05f;

    private const float s_outerArcStrokeWidth = .6f;

    private const float s_innerArcsStrokeWidth = .45f;

    /// <summary>
    /// Width of the grey fill ring on radius 24.75, the same circle the needle gradient band uses.
    /// </summary>
    private const float s_innerArcFillStrokeWidth = 3.65f;

    // Text drawing constants
    private const float s_textYPosition = 34;
    private const float s_textXPosition = 27.695f;

    // Control point offset for approximating a quarter circle with a cubic curve.
    private const float s_smoothCubicGradientControlPointOffset = .5522848f;

    // Font
    private const string s_fontFamily = "gm_font_family_meltadex_zerv_medium";

    /// <summary>
    /// Text position, shadow, font and stroke settings go to the base. The constructor then builds
    /// the blur mask filter and the three needle styles once, so rendering does not create them on
    /// each frame.
    /// </summary>
    public SteeringAngleOverlayRenderer(
        IFontRegistrar fontRegistrar,
        Func<IStyle> styleFactory,
        Owned<IPictureRecorder> pictureRecorder,
        Func<Owned<IPathBuilder>> pathBuilderFactory,
        IImageFilterFactory imageFilterFactory,
        IMaskFilterFactory maskFilterFactory)
        : base(s_textXPosition,
               s_textYPosition,
               s_dropShadowDX,
               s_dropShadowDY,
               s_dropShadowSigmaX,
               s_dropShadowSigmaY,
               s_fontFamily,
               s_angleFontSizePts,
               s_strokeWidth,
               fontRegistrar,
               styleFactory,
               imageFilterFactory)
    {
        // The base constructor has already run with fontRegistrar, so this check runs after it.
        ThrowHelper.ThrowIfNull(fontRegistrar, nameof(fontRegistrar));

        m_pictureRecorder = ThrowHelper.ThrowIfNull(pictureRecorder, nameof(pictureRecorder));
        m_pathBuilderFactory = ThrowHelper.ThrowIfNull(pathBuilderFactory, nameof(pathBuilderFactory));

        // Created once here and attached only to the blur style.
        IMaskFilter maskFilter =
            ThrowHelper.ThrowIfNull(maskFilterFactory, nameof(maskFilterFactory)).CreateBlur(BlurStyle.None,
                                                                                             s_needleBlurFactor);

        // A white stroke for the needle, a red stroke with the mask filter for the blur, and a
        // wide white stroke for the sweep band.
        m_needleStyle = CreateStyle(FillStyle.Stroke, Color.White, s_needleStrokeWidth);
        m_needleBlurStyle = CreateStyle(FillStyle.Stroke, Color.Red, s_needleBlurStrokeWidth, true, maskFilter);
        m_needleGradientStyle = CreateStyle(FillStyle.Stroke, Color.White, s_needleGradientStrokeWidth);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Standard dispose pattern; SuppressFinalize skips finalization for this instance.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc />
    protected virtual void Dispose(bool disposing)
    {
        // Only the disposing path does any work, and only once; a call with false does nothing.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            m_pictureRecorder.Dispose();
        }
    }

    /// <inheritdoc />
    protected override void RenderOverlay(ISteeringAngleOverlay overlay, ICanvas canvas)
    {
        ThrowHelper.ThrowIfNull(overlay, nameof(overlay));
        ThrowHelper.ThrowIfNull(canvas, nameof(canvas));

        RectangleF clipBounds = canvas.GetDeviceClipBounds();
        // A 118.78 by 98.18 clip gives min(2, 2) = 2; a 200 by 49.09 clip gives min(3.37, 1) = 1.
        float scale = Math.Min(clipBounds.Width / s_width, clipBounds.Height / s_height);

        // Build static picture elements
        if (m_picture is null)
        {
            m_picture = CreatePicture();
        }

        // NormalizeBounds and every draw below sit between this Save and the final Restore.
        canvas.Save();

        canvas.NormalizeBounds(clipBounds.Location, scale);

        // NaN falls back to 0; otherwise the value is clamped to ±300, so -450 becomes -300.
        double steeringAngle =
            double.IsNaN(overlay.SteeringAngle) ? s_defaultAngle : Math.Clamp(overlay.SteeringAngle, s_minAngle, s_maxAngle);

        // The cached static arc is drawn first, so the sweep band, needle and text are layered on
        // top.
        canvas.DrawPicture(m_picture);

        // Magnitude and direction are passed separately: -120 gives degrees 120 with isClockwise
        // false. An angle of 0 also takes the anticlockwise branch.
        DrawNeedleGradient(canvas, Math.Abs(steeringAngle), steeringAngle > 0);
        DrawNeedle(canvas, steeringAngle);
        DrawDegrees(canvas, steeringAngle);

        canvas.Restore();
    }

    /// <summary>
    /// Worked example: +150 gives InterpolateNumber(150, true) = 270 + 150 × 135 / 300 = 337.5, so
    /// the band sweeps from 270 to 337.5. -150 gives 270 - 67.5 = 202.5 and sweeps from 202.5 to
    /// 270. At 0, both ends are 270.
    /// </summary>
    private void DrawNeedleGradient(ICanvas canvas, double degrees, bool isClockwise)
    {
        // Cache it
        m_needleGradientPath ??= (GetOuterCircle(s_innerCircleFillRadius));

        // Sweep gradient along the inner circle between the arc midpoint and the current angle.
        canvas.DrawSweepGradient(m_needleGradientPath,
                                 s_circleMidpoint,
                                 isClockwise ? m_clocklockwiseColours : m_antiClockwiseColours,
                                 s_needleGradientColorPositions,
                                 TileMode.Repeat,
                                 isClockwise ? s_arcMidpointAngle : InterpolateNumber((float) degrees, isClockwise),
                                 isClockwise ? InterpolateNumber((float) degrees, isClockwise) : s_arcMidpointAngle,
                                 m_needleGradientStyle);
    }

    /// <summary>
    /// Maps an angle magnitude linearly onto the sweep. Input of 0 or less returns 270, and 300 or
    /// more returns the limit: 405 clockwise, 135 otherwise. For example, 60 anticlockwise gives
    /// 270 - 60 × 135 / 300 = 243.
    /// </summary>
    internal static float InterpolateNumber(float input, bool isClockwise)
    {
        float interpolationLimitValue = isClockwise ? s_antiClockwiseAngleCutoff : s_clockwiseAngleCutoff;

        if (input <= 0)
            return s_arcMidpointAngle;

        if (input >= s_maxAngle)
            return interpolationLimitValue;

        return s_arcMidpointAngle + input * (interpolationLimitValue - s_arcMidpointAngle) /
               s_maxAngle;

    }

    /// <summary>
    /// Needle and blur are two separate straight paths built from the same four points. Each is
    /// built with its own path builder, which is disposed after use.
    /// </summary>
    private void DrawNeedle(ICanvas canvas, double degrees)
    {
        // Index 0 is on the rim, 1 is 13 units inward, 2 is 15.6 inward and 3 is 26 inward, all
        // along the same radius.
        List<PointF> Positions = CalculateLinePoints(degrees);

        // Blur
        using (Owned<IPathBuilder> pathBuilder = m_pathBuilderFactory())
        {
            // The blur line runs from 13 to 26 units inward, its gradient fading from alpha 217
            // red to transparent toward the centre.
            IPath path = pathBuilder.Value.MoveTo(Positions[1])
                                          .LineTo(Positions[3])
                                          .Build();

            // The red blur is drawn first so the needle is drawn on top of it.
            canvas.DrawLinearGradient(path,
                                      Positions[1],
                                      Positions[3],
                                      s_needleBlurColors,
                                      s_needleBlurColorPositions,
                                      TileMode.Clamp,
                                      m_needleBlurStyle);
        }

        using (Owned<IPathBuilder> pathBuilder = m_pathBuilderFactory())
        {
            // The needle runs from the rim to 15.6 units inward, overlapping the first 2.6 units
            // of the blur. s_needleColors makes it white from about 1.2 to 4.7 units, and red from
            // there to about 14 units.
            IPath path = pathBuilder.Value.MoveTo(Positions[0])
                                          .LineTo(Positions[2])
                                          .Build();

            // Needle drawing. Needle is only drawn on top of the blur.
            canvas.DrawLinearGradient(path,
                                      Positions[0],
                                      Positions[2],
                                      s_needleColors,
                                      s_needleColorPositions,
                                      TileMode.Clamp,
                                      m_needleStyle);
        }
    }

    /// <summary>
    /// Records the static part of the gauge: four concentric circles stroked with sweep
    /// gradients limited to the gauge arc.
    /// </summary>
    private IPicture CreatePicture()
    {
        // The 100 by 100 recording area holds the whole 59.39 by 49.09 gauge.
        RectangleF bounds = new(0, 0, 100, 100);

        using ICanvas canvas = m_pictureRecorder.Value.BeginRecording(bounds);

        // We have four distinct subsets of the gauge curve - outer, inner outer, inner inner, inner middle.
        canvas.DrawSweepGradient(GetOuterCircle(s_outerCircleRadius),
                                 s_circleMidpoint,
                                 s_outerArcColors,
                                 s_outerArcColorPositions,
                                 TileMode.Clamp,
                                 s_clockwiseAngleCutoff,
                                 s_antiClockwiseAngleCutoff,
                                 CreateStyle(FillStyle.Stroke, Color.White, s_outerArcStrokeWidth));

        // The first thin ring: same centre and 135 to 405 span as the outer ring, with white
        // peaking at the middle of the sweep.
        canvas.DrawSweepGradient(GetOuterCircle(s_outerInnerCircleRadius),
                                 s_circleMidpoint,
                                 s_innerArcsColors,
                                 s_innerArcsColorPositions,
                                 TileMode.Clamp,
                                 s_clockwiseAngleCutoff,
                                 s_antiClockwiseAngleCutoff,
                                 CreateStyle(FillStyle.Stroke, Color.White, s_innerArcsStrokeWidth));

        // The second thin ring, at radius 22.525, with the same colours and stroke.
        canvas.DrawSweepGradient(GetOuterCircle(s_innerInnerCircleRadius),
                                 s_circleMidpoint,
                                 s_innerArcsColors,
                                 s_innerArcsColorPositions,
                                 TileMode.Clamp,
                                 s_clockwiseAngleCutoff,
                                 s_antiClockwiseAngleCutoff,
                                 CreateStyle(FillStyle.Stroke, Color.White, s_innerArcsStrokeWidth));

        // The grey fill ring; DrawNeedleGradient later builds its band path on this same radius.
        canvas.DrawSweepGradient(GetOuterCircle(s_innerCircleFillRadius),
                                 s_circleMidpoint,
                                 s_innerArcGradientFillColors,
                                 s_innerArcGradientFillColorPositions,
                                 TileMode.Clamp,
                                 s_clockwiseAngleCutoff,
                                 s_antiClockwiseAngleCutoff,
                                 CreateStyle(FillStyle.Stroke, Color.White, s_innerArcFillStrokeWidth));

        // The return expression is evaluated before the using-declared recording canvas is
        // disposed at method exit.
        return m_pictureRecorder.Value.EndRecording();
    }

    /// <summary>
    /// Creates a circle around s_circleMidpoint from four cubic curves.
    /// </summary>
    /// <param name="radius">The circles radius</param>
    /// <returns>A circle</returns>
    private IPath GetOuterCircle(float radius)
    {
        // Bezier control offset: for radius 28.8 this is 28.8 × 0.5522848 ≈ 15.91.
        float perpendicularPointOffset = radius * s_smoothCubicGradientControlPointOffset;
        using Owned<IPathBuilder> pathBuilder = m_pathBuilderFactory();

        // Starts at the 3 o'clock point and, with y growing downward, runs through 12, 9 and 6
        // before returning to 3. Build runs before the using-declared builder is disposed.
        return pathBuilder.Value.MoveTo(s_circleMidpoint.X + radius, s_circleMidpoint.Y)
                              .CubicTo(s_circleMidpoint.X + radius,
                                       s_circleMidpoint.Y - perpendicularPointOffset,
                                       s_circleMidpoint.X + perpendicularPointOffset,
                                       s_circleMidpoint.Y - radius,
                                       s_circleMidpoint.X,
                                       s_circleMidpoint.Y - radius) // 12
                              .CubicTo(s_circleMidpoint.X - perpendicularPointOffset,
                                       s_circleMidpoint.Y - radius,
                                       s_circleMidpoint.X - radius,
                                       s_circleMidpoint.Y - perpendicularPointOffset,
                                       s_circleMidpoint.X - radius,
                                       s_circleMidpoint.Y) // 9
                              .CubicTo(s_circleMidpoint.X - radius, s_circleMidpoint.Y + perpendicularPointOffset,
                                       s_circleMidpoint.X - perpendicularPointOffset,
                                       s_circleMidpoint.Y + radius, s_circleMidpoint.X,
                                       s_circleMidpoint.Y + radius) // 6
                              .CubicTo(s_circleMidpoint.X + perpendicularPointOffset, s_circleMidpoint.Y + radius,
                                       s_circleMidpoint.X + radius, s_circleMidpoint.Y + perpendicularPointOffset,
                                       s_circleMidpoint.X + radius, s_circleMidpoint.Y) // 3
                              .Close()
                              .Build();
    }

    /// <summary>
    /// Calculates the needle and blur line points for the given angle. The needle starts on the arc
    /// and points towards the centre of the gauge.
    /// </summary>
    /// <param name="number">The angle</param>
    /// <returns>Four PointF's representing the position of the "needle" line (line between 0 and 2) and the blur line (point 1 to 3), colloquially the "shadow".</returns>
    internal static List<PointF> CalculateLinePoints(double number)
    {
        // Converts input degrees to radians over s_angleRange: 150 gives π × 150 / 400 = 0.375π, a
        // 67.5 degree needle turn.
        double angRad = Math.PI * number / s_angleRange;

        // A point on the 29.68-radius circle. Angle 0 gives (29.68, 0), the top, and positive
        // angles move right.
        double cx = s_lineArcRadius + (s_lineArcRadius * Math.Sin(angRad));
        double cy = s_lineArcRadius - (s_lineArcRadius * Math.Cos(angRad));

        // The same direction, 26 units toward the centre: angle 0 gives (29.68, 26).
        double x = cx - (s_needleHeight * Math.Sin(angRad));
        double y = cy + (s_needleHeight * Math.Cos(angRad));

        // Halfway along, 13 units in: angle 0 gives (29.68, 13).
        double ox = (cx + x) / 2;
        double oy = (cy + y) / 2;

        // A further 2.6 units inward from the midpoint: angle 0 gives (29.68, 15.6), the inner end
        // of the needle.
        double blurOffset = 2.6;

        double blurOffsetX = ox - (blurOffset * Math.Sin(angRad));
        double blurOffsetY = oy + (blurOffset * Math.Cos(angRad));

        return new List<PointF>()
        {
            new((float) cx, (float) cy), // circle point
            new((float) ox, (float) oy), // blur midpoint
            new((float) blurOffsetX, (float) blurOffsetY), // needle endpoint
            new((float) x, (float) y) // blur endpoint
        };
    }
}
