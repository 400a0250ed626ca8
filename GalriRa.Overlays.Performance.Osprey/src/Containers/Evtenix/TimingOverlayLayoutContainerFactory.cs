/*
 * Builds the two rendered overlays of a timing layout on the same 375.4 by 210.22 design canvas.
 * ScaleDimensions converts each band's rectangle to canvas fractions, and the layout properties
 * factory wraps the result. The top and bottom overlays are created from their factories with the
 * shared readDatum flag, and each is paired with its properties by the rendered overlay factory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Autofac.Features.OwnedInstances;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Containers;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Containers.Evtenix;

public class TimingOverlayLayoutContainerFactory : OverlayLayoutContainerFactory, ITimingOverlayLayoutContainerFactory
{
    private readonly IRenderedOverlayFactory m_renderedOverlayFactory;
    private readonly OverlayLayoutPropertiesFactory m_overlayLayoutPropertiesFactory;
    private readonly TimingTopOverlayFactory m_timingTopOverlayFactory;
    private readonly EvtenixTimingBottomOverlayFactory m_evtenixTimingBottomOverlayFactory;
    private const float s_canvasWidth = 375.4f;
    private const float s_canvasHeight = 210.22f;
    /// <summary>
    /// Reciprocals of the canvas size; a canvas-unit value times these gives a fraction of the
    /// canvas, with the full size mapping to about 1.
    /// </summary>
    private const float s_widthScale = 1 / s_canvasWidth;
    private const float s_heightScale = 1 / s_canvasHeight;

    public TimingOverlayLayoutContainerFactory(
        Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory,
        IRenderedOverlayFactory renderedOverlayFactory,
        OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory,
        TimingTopOverlayFactory timingTopOverlayFactory,
        EvtenixTimingBottomOverlayFactory evtenixTimingBottomOverlayFactory)
        : base(overlayLayoutContainerFactory)
    {
        m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
        m_overlayLayoutPropertiesFactory = overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
        m_timingTopOverlayFactory = timingTopOverlayFactory.ThrowIfNull(nameof(timingTopOverlayFactory));
        m_evtenixTimingBottomOverlayFactory = evtenixTimingBottomOverlayFactory.ThrowIfNull(nameof(evtenixTimingBottomOverlayFactory));
    }

    /// <summary>
    /// Lazy iterator: the band rectangles and overlays are only built when enumerated, again on
    /// every enumeration, always in the order top then bottom.
    /// </summary>
    protected override IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
    {
        // The top band covers 0 to 142.5, which is about 0.678 of the canvas height.
        var sportTopOverlayLayoutProperties = m_overlayLayoutPropertiesFactory(
            ScaleDimensions(0.0f, 0.0f, s_canvasWidth, 142.50f));

        // The bottom band starts at 142.70, leaving 0.2 units between the bands. Because 142.70 +
        // 67.52 equals the canvas height, the clamp keeps 67.52, giving a y of about 0.679 and a
        // height of about 0.321.
        var timingBottomOverlayLayoutProperties = m_overlayLayoutPropertiesFactory(
            ScaleDimensions(0f, 142.70f, s_canvasWidth, 67.52f));

        var timingTopOverlay = m_timingTopOverlayFactory(readDatum);
        yield return m_renderedOverlayFactory.Create(timingTopOverlay, sportTopOverlayLayoutProperties);

        var evtenixTimingBottomOverlay = m_evtenixTimingBottomOverlayFactory(readDatum);
        yield return m_renderedOverlayFactory.Create(evtenixTimingBottomOverlay, timingBottomOverlayLayoutProperties);
    }

    private static RectangleF ScaleDimensions(float x, float y, float width, float height)
    {
        // Limits the width and height so the rectangle never extends past the canvas's right or
        // bottom edge before scaling.
        width = MathF.Min(width, s_canvasWidth - x);
        height = MathF.Min(height, s_canvasHeight - y);

        return new RectangleF(
            x * s_widthScale,
            y * s_heightScale,
            width * s_widthScale,
            height * s_heightScale);
    }
}
