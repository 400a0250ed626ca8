/*
 * Draws a friction-circle display: a background picture from the subclass, fading dots for recent
 * acceleration samples, and a dot for the current acceleration. The background picture is created
 * on the first render and reused on every later frame. RenderOverlay scales the canvas so the
 * design width fits the smaller side of the clip bounds, draws the background, then the history,
 * then the live dot, so the live dot is painted on top. The history dots and the live dot both go
 * through DrawIndicatorDot, which clamps each axis to ±1.5 g and maps the combined magnitude onto
 * a radius within the available radius.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using Qualefen.Attributes;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public abstract class FrictionBubbleOverlayRendererBase : OverlayRendererBase<IFrictionBubbleOverlay>
{
    private IPicture? m_fixedElementsPicture;
    private readonly float m_width;
    private readonly float m_widthHalf;
    private readonly float m_availableRadius;
    private readonly float m_indicatorDotRadius;
    private readonly IStyle[] m_indicatorDotStyles;
    private readonly Color m_historyDotFillColor;
    private readonly int m_maxHistoryDotOpacity;
    private const double s_maximumG = 1.5; 
    private const double s_minimumG = -1.5;
    private const int s_historyTimeoutMilliseconds = 2000;

    protected FrictionBubbleOverlayRendererBase(
        float indicatorDotRadius,
        float width,
        float availableRadius,
        Color historyDotColor,
        int maxHistoryDotOpacity,
        params IStyle[] indicatorDotStyles)
    {
        m_indicatorDotRadius = indicatorDotRadius;
        m_width = width;
        m_widthHalf = width / 2f;
        // Keeps the bubble radius between zero and half the design width, so a dot can never be
        // placed outside the square drawing area.
        m_availableRadius = Math.Clamp(availableRadius, 0, m_widthHalf);
        m_historyDotFillColor = historyDotColor;
        m_indicatorDotStyles = indicatorDotStyles;
        // Limits the history alpha to the 0–255 range that Color.FromArgb accepts.
        m_maxHistoryDotOpacity = Math.Clamp(maxHistoryDotOpacity, 0, 255);
    }

    /// <inheritdoc />
    protected override void RenderOverlay(IFrictionBubbleOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull();
        canvas.ThrowIfNull();
        
        RectangleF bounds = canvas.GetDeviceClipBounds();

        // Example: with clip bounds of 300×200 and a width of 100, the factor is 2, so design
        // coordinates 0–100 fill a 200×200 square at the clip origin.
        float widthFactor = Math.Min(bounds.Width, bounds.Height) / m_width;
        
        if (m_fixedElementsPicture is null)
            m_fixedElementsPicture = CreateFixedElementsPicture();   
        
        canvas.Save();
        canvas.NormalizeBounds(bounds.Location, widthFactor);
        canvas.DrawPicture(m_fixedElementsPicture);
        // The background is drawn before the unit check, so it still appears for other units. The
        // canvas is restored before the throw so the Save and Restore calls stay paired.
        if(overlay.UnitTag != UnitTags.G)
        {
            canvas.Restore();
            throw new NotSupportedException("Only input values in G are currently supported");
        }
        
        DrawHistory(canvas, overlay.LastSampleTime, overlay.LateralOverlayValueBuffer!, overlay.LongitudinalOverlayValueBuffer!);
        DrawIndicatorDot(canvas, overlay.LateralAcceleration, overlay.LongitudinalAcceleration, m_indicatorDotRadius, m_indicatorDotStyles);

        canvas.Restore();
    }    

    protected abstract IPicture CreateFixedElementsPicture();

    protected void DrawIndicatorDot([ValidatedNotNull] ICanvas canvas, double lateralAcceleration, double longitudinalAcceleration, float dotRadius, params IStyle[] dotStyles)
    {
        dotStyles.ThrowIfNull();
        
        double y = lateralAcceleration;
        double x = longitudinalAcceleration;

        double centerX = m_widthHalf;
        // Uses the field dot radius rather than dotRadius, so a history dot reaches the same edge
        // as the live dot.
        double normalizationFactor = m_availableRadius - m_indicatorDotRadius;

        double clampedLateralAcceleration = Math.Clamp(y, s_minimumG, s_maximumG);
        x = Math.Clamp(x, s_minimumG, s_maximumG);
        
        double totalGravitationalForce = Math.Sqrt(clampedLateralAcceleration * clampedLateralAcceleration + x * x);

        // The combined value of two clamped axes can reach about 2.12 (1.5 on both axes), so it is
        // clamped again to keep the dot on or inside the rim.
        totalGravitationalForce = Math.Clamp(totalGravitationalForce, 0, s_maximumG);
        double lineAngle = Math.Atan2(clampedLateralAcceleration, x);

        double pointX = 0;
        double pointY = 0;
        
        if(totalGravitationalForce > 0)
        {
            double totalGravitationalForcePercentage = totalGravitationalForce / s_maximumG;
            // Example: lateral 0, longitudinal 0.75, available radius 50, dot radius 5 and width
            // 100. The percentage is 0.5 and the factor is 45, so the magnitude is 22.5. The angle
            // is 0, which gives the point (50, 27.5): lateral g moves the dot sideways and
            // positive longitudinal g moves it up.
            double angleMagnitude = totalGravitationalForcePercentage * normalizationFactor;
            
            pointX = angleMagnitude * Math.Sin(lineAngle);
            pointY = -(angleMagnitude * Math.Cos(lineAngle));  
        }
        
        pointX += centerX;
        // The same centre is used for both axes because the design area is a square of side
        // m_width.
        pointY += centerX;
            
        // Every style is drawn at the same point in order, so the layers stack.
        foreach(var dotStyle in dotStyles)
        {
            canvas.DrawCircle(new CartesianPoint((float)pointX, (float)pointY), dotRadius, dotStyle);
        }
    }

    protected void DrawHistory(ICanvas canvas, TimeSpan currentSampleTime, IEnumerator<OverlayValue> lateralOverlayValueBuffer, IEnumerator<OverlayValue> longitudinalOverlayValueBuffer)
    {
        lateralOverlayValueBuffer.ThrowIfNull();
        longitudinalOverlayValueBuffer.ThrowIfNull();

        // Advances both enumerators together and stops as soon as either one runs out. They are
        // not reset here, so each call uses up what remains of them.
        while (lateralOverlayValueBuffer.MoveNext())
        {
            if (!longitudinalOverlayValueBuffer.MoveNext())
                break;

            var lateralOverlayValue = lateralOverlayValueBuffer.Current;
            var longitudinalOverlayValue = longitudinalOverlayValueBuffer.Current;
            
            // The age of a sample is measured from the lateral sample's time only.
            double differenceMilliseconds = currentSampleTime.Subtract(lateralOverlayValue.Time).TotalMilliseconds;
            
            if(differenceMilliseconds > s_historyTimeoutMilliseconds)
                continue;

            // The dot fades linearly. A sample 500 ms old gets 0.75, which scales both the radius
            // and the alpha by 0.75.
            double opacity = 1 - (differenceMilliseconds / s_historyTimeoutMilliseconds);
            float radius = (float)(m_indicatorDotRadius * opacity);
            
            // A sample exactly 2000 ms old gets radius 0 and is skipped.
            if(radius <= 0) continue;
                
            int color = Math.Clamp((int)(m_maxHistoryDotOpacity * opacity), 0, 255); 

            IStyle dotStyle = new Style()
            {
                FillStyle = FillStyle.Fill,
                Color = Color.FromArgb(color, m_historyDotFillColor),
            };
                            
            DrawIndicatorDot(canvas, lateralOverlayValue.Value, longitudinalOverlayValue.Value, radius, dotStyle);
        }
    }
}
