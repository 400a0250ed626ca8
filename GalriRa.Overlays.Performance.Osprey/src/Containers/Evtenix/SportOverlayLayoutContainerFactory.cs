/*
 * Builds the two rendered overlays of one layout: a top band and a bottom band placed on a fixed
 * design canvas of 375.4 by 210.22 units. Each band's rectangle is written in canvas units and
 * turned into fractions of the canvas by ScaleDimensions. The layout properties factory then wraps
 * that rectangle. The overlay for each band comes from its own factory with the same readDatum
 * flag, and the overlay and its properties are passed together to the rendered overlay factory.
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

public class SportOverlayLayoutContainerFactory : OverlayLayoutContainerFactory, ISportOverlayLayoutContainerFactory
{
    private readonly IRenderedOverlayFactory m_renderedOverlayFactory;
    private readonly OverlayLayoutPropertiesFactory m_overlayLayoutPropertiesFactory;
    private readonly SportTopOverlayFactory m_sportTopOverlayFactory;
    private readonly EvtenixTrackSportBottomOverlayFactory m_trackSportBottomOverlayFactory;
    private const float s_canvasWidth = 375.4f;
    private const float s_canvasHeight = 210.22f;
    /// <summary>
    /// Reciprocals of the canvas size, so multiplying a canvas coordinate by them gives a fraction
    /// in which the full width or height maps to about 1.
    /// </summary>
    private const float s_widthScale = 1 / s_canvasWidth;
    private const float s_heightScale = 1 / s_canvasHeight;

    public SportOverlayLayoutContainerFactory(
        Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory,
        IRenderedOverlayFactory renderedOverlayFactory,
        OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory,
        SportTopOverlayFactory sportTopOverlayFactory,
        EvtenixTrackSportBottomOverlayFactory trackSportBottomOverlayFactory)
        : base(overlayLayoutContainerFactory)
    {
        m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
        m_overlayLayoutPropertiesFactory = overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
        m_sportTopOverlayFactory = sportTopOverlayFactory.ThrowIfNull(nameof(sportTopOverlayFactory));
        m_trackSportBottomOverlayFactory = trackSportBottomOverlayFactory.ThrowIfNull(nameof(trackSportBottomOverlayFactory));
    }

    /// <summary>
    /// Iterator: nothing runs until the result is enumerated, and each enumeration builds new
    /// overlays, top first and then bottom.
    /// </summary>
    protected override IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
    {
        var sportTopOverlayLayoutProperties = m_overlayLayoutPropertiesFactory(
            ScaleDimensions(0.0f, 0.0f, s_canvasWidth, 80.0f));

        // The bottom band starts at 135.22, and 135.22 + 75 reaches exactly the canvas height,
        // giving a y of about 0.643 and a height of about 0.357.
        var sportBottomOverlayLayoutProperties = m_overlayLayoutPropertiesFactory(
            ScaleDimensions(0f, 135.22f, s_canvasWidth, 75.0f));

        var sportTopOverlay = m_sportTopOverlayFactory(readDatum);
        yield return m_renderedOverlayFactory.Create(sportTopOverlay, sportTopOverlayLayoutProperties);

        var trackSportBottomOverlay = m_trackSportBottomOverlayFactory(readDatum);
        yield return m_renderedOverlayFactory.Create(trackSportBottomOverlay, sportBottomOverlayLayoutProperties);
    }

    private static RectangleF ScaleDimensions(float x, float y, float width, float height)
    {
        // Clamps the size so the rectangle stops at the canvas's right and bottom edges; for
        // example, y 200 with height 80 becomes height 10.22.
        width = MathF.Min(width, s_canvasWidth - x);
        height = MathF.Min(height, s_canvasHeight - y);

        return new RectangleF(
            x * s_widthScale,
            y * s_heightScale,
            width * s_widthScale,
            height * s_heightScale);
    }
}
