/*
 * Records the static parts of a circular friction-bubble gauge into one picture: a translucent
 * black disc, an inner and an outer ring cut open where they cross the crosshair, and a gray
 * crosshair with a center dot. The indicator-dot radius, overall width, available radius, stroke
 * color, opacity limit and dot styles are passed to the base constructor.
 * CreateFixedElementsPicture overrides a base member and returns the recorded picture. The picture
 * recorder passed in is disposed by Dispose.
 */
using System;
using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.FrictionBubble;

public class FrictionBubbleOverlayRenderer
    : FrictionBubbleOverlayRendererBase, IDisposable
{
    #region IDisposable

    /// <summary>
    /// Set on the first Dispose(true), so the recorder is disposed only once even if Dispose is
    /// called again.
    /// </summary>
    private bool m_isDisposed;
    #endregion

    private readonly IPictureRecorder m_pictureRecorder;

    /// <summary>
    /// All geometry is in picture units of a 48.68 square, centred at (24.34, 24.34); s_widthHalf
    /// has to stay half of s_width.
    /// </summary>
    private const float s_width = 48.68f;
    private const float s_availableRadius = 20f;
    private const float s_widthHalf = 24.34f;
    private const float s_backgroundCircleRadius = 20.315f;
    private const float s_innerRingRadius = 10.955f;
    /// <summary>
    /// The 0.25 stroke is centred at 20.19, so its outer edge lands at 20.19 + 0.125 = 20.315, the
    /// background disc's radius.
    /// </summary>
    private const float s_outerRingRadius = 20.19f;
    private const float s_ringsGap = 3.56f;
    private const float s_crosshairThickness = 0.36f;
    private const float s_centerDotRadius = 0.59f;
    private const float s_indicatorDotRadius = 1.71f;
    private const int s_maxHistoryDotOpacity = 255;

    private static readonly Color s_opaqueFixedElementsColor = Color.FromArgb(151, 151, 151);
    private static readonly CartesianPoint s_centerPoint = new CartesianPoint(s_widthHalf, s_widthHalf);

    private static readonly IStyle s_backgroundCircleStyle = new Style
    {
        FillStyle = FillStyle.Fill,
        Color = Color.FromArgb(127, Color.Black),
        AntiAlias = true
    };

    private static readonly IStyle s_outerRingStyle = new Style
    {
        FillStyle = FillStyle.Stroke,
        Color = s_opaqueFixedElementsColor,
        StrokeWidth = 0.25f,
        AntiAlias = true
    };

    private static readonly IStyle s_innerRingStyle = new Style
    {
        FillStyle = FillStyle.Stroke,
        Color = Color.FromArgb(76, 90, 90, 90),
        StrokeWidth = 0.25f,
        AntiAlias = true
    };

    /// <summary>
    /// Both strips are 3.56 wide and span the whole canvas. The first covers x from 22.56 to 26.12
    /// and the second covers the same range in y, so each is centred on one crosshair bar.
    /// </summary>
    private static readonly RectangleF s_ringsHorizontalClipRect = new RectangleF(s_widthHalf - s_ringsGap / 2, 0, s_ringsGap, s_width);
    private static readonly RectangleF s_ringsVerticalClipRect = new RectangleF(0, s_widthHalf - s_ringsGap / 2, s_width, s_ringsGap);

    private static readonly RectangleF s_crosshairVerticalRect = new RectangleF(s_widthHalf - s_crosshairThickness / 2, 0, s_crosshairThickness, s_width);
    private static readonly RectangleF s_crosshairHorizontalRect = new RectangleF(0, s_widthHalf - s_crosshairThickness / 2, s_width, s_crosshairThickness);

    private static readonly IStyle s_crosshairStyle = new Style
    {
        FillStyle = FillStyle.Fill,
        Color = s_opaqueFixedElementsColor,
        AntiAlias = true
    };

    private static readonly Color s_indicatorDotStrokeColor = Color.FromArgb(39, 147, 213);

    private static readonly IStyle s_indicatorDotStrokeStyle = new Style
    {
        FillStyle = FillStyle.Stroke,
        Color = s_indicatorDotStrokeColor,
        StrokeWidth = 0.25f,
        AntiAlias = true
    };

    private static readonly IStyle s_indicatorDotFillStyle = new Style
    {
        FillStyle = FillStyle.Fill,
        Color = Color.White,
        AntiAlias = true
    };

    public FrictionBubbleOverlayRenderer(
        IPictureRecorder pictureRecorder)
        : base(s_indicatorDotRadius, s_width, s_availableRadius, s_indicatorDotStrokeColor, s_maxHistoryDotOpacity, s_indicatorDotFillStyle, s_indicatorDotStrokeStyle)
    {
        m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_pictureRecorder.Dispose();
        }
    }

    protected override IPicture CreateFixedElementsPicture()
    {
        // `using var` keeps the recording canvas alive to the end of the method, so it is disposed
        // only after EndRecording has produced the picture.
        using var canvas = m_pictureRecorder.BeginRecording(new RectangleF(0, 0, s_width, s_width));

        // The order sets the stacking: the disc at the bottom, then the rings, then the crosshair
        // on top.
        DrawBackgroundCircle(canvas);
        DrawRings(canvas);
        DrawCrosshairWithDot(canvas);

        return m_pictureRecorder.EndRecording();
    }

    private static void DrawBackgroundCircle(ICanvas canvas)
        => canvas.DrawCircle(s_centerPoint, s_backgroundCircleRadius, s_backgroundCircleStyle);

    private static void DrawRings(ICanvas canvas)
    {
        // Save/Restore limits the two difference clips to the rings; without Restore, the
        // crosshair drawn next would also be cut at the gaps.
        canvas.Save();

        // Each difference clip removes one strip, so both rings are split into four arcs with a
        // gap around each crosshair bar.
        canvas.ClipRect(s_ringsHorizontalClipRect, ClipOperation.Difference, true);
        canvas.ClipRect(s_ringsVerticalClipRect, ClipOperation.Difference, true);

        canvas.DrawCircle(s_centerPoint, s_innerRingRadius, s_innerRingStyle);
        canvas.DrawCircle(s_centerPoint, s_outerRingRadius, s_outerRingStyle);

        canvas.Restore();
    }

    private static void DrawCrosshairWithDot(ICanvas canvas)
    {
        // Both bars run the full 48.68, past the 20.315 disc edge, and share their gray with the
        // center dot.
        canvas.DrawRectangle(s_crosshairVerticalRect, s_crosshairStyle);
        canvas.DrawRectangle(s_crosshairHorizontalRect, s_crosshairStyle);
        canvas.DrawCircle(s_centerPoint, s_centerDotRadius, s_crosshairStyle);
    }
}
