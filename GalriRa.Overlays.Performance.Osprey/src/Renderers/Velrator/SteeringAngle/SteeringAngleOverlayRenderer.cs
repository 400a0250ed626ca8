/*
 * Draws a half-ring steering gauge with an angle readout and a needle. The static ring, a
 * translucent grey fill with a thin white outline, is recorded into a picture on the first
 * RenderOverlay call and reused afterwards. The angle text and the needle are drawn fresh on every
 * call. RenderOverlay scales the 89 by 46.5 design area into the clip bounds and clamps the angle
 * to ±300, with NaN shown as 0. It then draws the picture, the text and the needle in that order.
 * Dispose releases the owned picture recorder.
 */
using Autofac.Features.OwnedInstances;
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.SteeringAngle;

public class SteeringAngleOverlayRenderer : SteeringAngleOverlayRendererBase, IDisposable
{
    private static readonly Color s_white = Color.FromArgb(255, 255, 255);
    private static readonly Color s_needleColor = Color.FromArgb(224, 106, 5);
    private static readonly Color s_backgroundGrey = Color.FromArgb(51, 0, 0, 0);

    private const float s_angleFontSizePts = 15;
    private const string s_fontFamily = "gm_font_family_regular";
    /// <summary>
    /// Serves both as the centre coordinate, (44.5, 44.5), and as the radius of the circle that the
    /// needle's outer end lies on.
    /// </summary>
    private const double s_lineArcRadius = 44.5;
    /// <summary>
    /// Divisor used in CalculateLinePoints: ±300 maps to ±π/2, so the clamped range sweeps the full
    /// half circle.
    /// </summary>
    private const int s_angleRange = 600;
    private const int s_minAngle = -300;
    private const int s_maxAngle = 300;
    private const int s_defaultAngle = 0;
    private const float s_width = 89;
    private const float s_height = 44.5f;
    private const double s_needleHeight = 15.87;
    private const float s_dropShadowDX = 0;
    private const float s_dropShadowDY = 1.5f;
    private const float s_dropShadowSigmaX = 0.5f;
    private const float s_dropShadowSigmaY = 0.5f;
    /// <summary>
    /// Added to s_height when fitting, so the area being scaled is 89 by 46.5.
    /// </summary>
    private const int s_heightPadding = 2;
    private const float s_strokeWidth = 1.25f;
    private const float s_borderShapeStrokeWidth = 0.8f;
    private const float s_textXPosition = 44.5f;
    private const float s_textYPosition = 42.5f;
    private bool m_isDisposed;

    private readonly Func<IStyle> m_styleFactory;
    private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
    private readonly IStyle m_needleStyle;
    private readonly Owned<IPictureRecorder> m_pictureRecorder;
    /// <summary>
    /// Recorded on the first render and then reused for every later call.
    /// </summary>
    private IPicture? m_picture;

    public SteeringAngleOverlayRenderer(IFontRegistrar fontRegistrar, Func<IStyle> styleFactory,
        Owned<IPictureRecorder> pictureRecorder, Func<Owned<IPathBuilder>> pathBuilderFactory,
        IImageFilterFactory imageFilterFactory)
        : base(s_textXPosition, s_textYPosition, dropShadowDX: s_dropShadowDX, dropShadowDY: s_dropShadowDY,
            dropShadowSigmaX: s_dropShadowSigmaX, dropShadowSigmaY: s_dropShadowSigmaY, s_fontFamily,
            s_angleFontSizePts, s_strokeWidth, fontRegistrar, styleFactory, imageFilterFactory)
    {
        fontRegistrar.ThrowIfNull();
        m_styleFactory = styleFactory.ThrowIfNull();
        m_pictureRecorder = pictureRecorder.ThrowIfNull();
        m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull();
        // A one-wide needle stroke, built once and shared by all renders.
        m_needleStyle = CreateStyle(FillStyle.Stroke, s_needleColor, 1f, antiAlias: true);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Guarded so that repeated calls dispose the recorder only once.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_pictureRecorder.Dispose();
        }
    }

    protected override void RenderOverlay(ISteeringAngleOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull();
        canvas.ThrowIfNull();

        var clipRect = (RectangleF) canvas.GetDeviceClipBounds();
        // Example: a 178 by 93 clip gives min(178 / 89, 93 / 46.5) = min(2, 2) = 2.
        var scale = Math.Min(clipRect.Width / s_width, clipRect.Height / (s_height + s_heightPadding));

        m_picture ??= CreatePicture();

        canvas.Save();
        canvas.NormalizeBounds(clipRect.Location, scale);

        // NaN shows as 0, and out-of-range values stop at the limits; for example, 450 draws as
        // 300.
        var degrees =
            double.IsNaN(overlay.SteeringAngle)
                ? 0
                : Math.Clamp(overlay.SteeringAngle, s_minAngle, s_maxAngle);

        // The ring is drawn first so the text and the needle appear on top of it.
        canvas.DrawPicture(m_picture);
        DrawDegrees(canvas, degrees);
        DrawNeedle(canvas, degrees);
        canvas.Restore();
    }

    private IPicture CreatePicture()
    {
        // The 100 by 100 recording bounds contain the 89 by 44.5 ring.
        var rect = new RectangleF(0, 0, 100, 100);
        using var canvas = m_pictureRecorder.Value.BeginRecording(rect);
        DrawFixedElements(canvas);
        return m_pictureRecorder.Value.EndRecording();
    }

    private void DrawFixedElements(ICanvas canvas)
    {
        using var pathBuilder = m_pathBuilderFactory();

        // Traces the outer arc (radius 39) from right to left over the top, steps down to the
        // inner arc (radius 29) and runs it back from left to right, then closes the shape. Both
        // arcs are approximated with cubics around (44.5, 44.5).
        var path = pathBuilder
            .Value
            .MoveTo(83.5f, 44.5f)
            .CubicTo(83.5f, 23.5f, 65.5f, 5.5f, 44.5f, 5.5f)
            .CubicTo(23.5f, 5.5f, 5.5f, 23.5f, 5.5f, 44.5f)
            .LineTo(15.5f, 44.5f)
            .CubicTo(15.5f, 28.5f, 28.5f, 15.5f, 44.5f, 15.5f)
            .CubicTo(60.5f, 15.5f, 73.5f, 28.5f, 73.5f, 44.5f)
            .LineTo(83.5f, 44.5f)
            .Close()
            .Build();

        // The same path is filled and then stroked, so the white outline sits over the grey fill.
        canvas.DrawPath(path,
            CreateStyle(FillStyle.Fill, s_backgroundGrey, s_strokeWidth, antiAlias: true));

        canvas.DrawPath(path,
            CreateStyle(FillStyle.Stroke, s_white, s_borderShapeStrokeWidth, antiAlias: true));
    }

    private void DrawNeedle(ICanvas canvas, double degrees)
    {
        // Index 0 is the needle's outer end and index 1 its inner end.
        var pointF = CalculateLinePoints(degrees);
        using var pathBuilder = m_pathBuilderFactory();
        var path = pathBuilder.Value
            .MoveTo(pointF[0])
            .LineTo(pointF[1])
            .Build();
        canvas.DrawPath(path, m_needleStyle);
    }

    /// <summary>
    /// Converts an angle into the needle's two ends. The outer end lies on a circle of radius 44.5
    /// centred at (44.5, 44.5); 0 points straight up and positive angles lean right. The inner end
    /// is 15.87 further toward the centre. Example: 0 gives (44.5, 0) and (44.5, 15.87); 300 gives
    /// (89, 44.5) and (73.13, 44.5); -300 gives (0, 44.5) and (15.87, 44.5).
    /// </summary>
    internal static List<PointF> CalculateLinePoints(double number)
    {
        var radians = Math.PI * number / s_angleRange;
        var arcX = s_lineArcRadius + s_lineArcRadius * Math.Sin(radians);
        var arcY = s_lineArcRadius - s_lineArcRadius * Math.Cos(radians);

        var topX = arcX - s_needleHeight * Math.Sin(radians);
        var topY = arcY + s_needleHeight * Math.Cos(radians);

        var result = new List<PointF>
        {
            new((float) arcX, (float) arcY),
            new((float) topX, (float) topY)
        };

        return result;
    }
}
