/*
 * Produces the two rendered overlays of the Evtenix track screen, top band first and bottom band
 * second. CreateRenderedOverlays describes each band in canvas units, and ScaleDimensions clips it
 * to the canvas and turns it into fractions. The layout-properties delegate wraps that rectangle,
 * and the rendered-overlay factory pairs it with a composite built from the caller's readDatum.
 * The container delegate is only handed to the base constructor.
 */
using Autofac.Features.OwnedInstances;
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Containers;
using GalriRa.Overlays.Performance.Osprey.Containers;

using Qualefen.Extensions;

using static System.MathF;

using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix;

namespace GalriRa.Overlays.Performance.Osprey.Containers.Evtenix
{
    /// <summary>
    /// Builds the Evtenix track screen from two bands, a top overlay and a bottom overlay, laid
    /// out on a 375.4 by 210.22 canvas and handed on as fractions of that canvas.
    /// </summary>
    public class TrackOverlayLayoutContainerFactory : OverlayLayoutContainerFactory,
                                                      ITrackOverlayLayoutContainerFactory
    {
        /// <summary>
        /// Pairs each composite overlay with its layout properties; it is called twice per
        /// enumeration of CreateRenderedOverlays.
        /// </summary>
        private readonly IRenderedOverlayFactory m_renderedOverlayFactory;
        /// <summary>
        /// Invoked like a delegate with a fractional RectangleF to produce the layout properties
        /// for one band.
        /// </summary>
        private readonly OverlayLayoutPropertiesFactory m_overlayLayoutPropertiesFactory;
        /// <summary>
        /// Called with readDatum to build the top composite each time the sequence is enumerated.
        /// </summary>
        private readonly TrackTopOverlayFactory m_trackTopOverlayFactory;
        private readonly EvtenixTrackSportBottomOverlayFactory m_evtenixTrackSportBottomOverlayFactory;
        /// <summary>
        /// Canvas width in layout units; bands are written against it, and ScaleDimensions clips
        /// widths to it.
        /// </summary>
        private const float s_canvasWidth = 375.4f;
        /// <summary>
        /// Canvas height in layout units; the bands run from 0 to 80 and from 135.22 to 210.22,
        /// leaving 55.22 units between them.
        /// </summary>
        private const float s_canvasHeight = 210.22f;
        /// <summary>
        /// Reciprocal of s_canvasWidth, so multiplying by it divides by the width: 375.4 ×
        /// 0.0026638254 ≈ 1, and a full-width band becomes width 1. Change it together with
        /// s_canvasWidth.
        /// </summary>
        private const float s_widthScale = 0.0026638254f;
        /// <summary>
        /// Reciprocal of s_canvasHeight: 80 × 0.0047569214 ≈ 0.3806, the top band's height
        /// fraction. Change it together with s_canvasHeight.
        /// </summary>
        private const float s_heightScale = 0.0047569214f;

        /// <summary>
        /// Each dependency passes through ThrowIfNull before it is stored; the container delegate
        /// goes straight to the base constructor.
        /// </summary>
        public TrackOverlayLayoutContainerFactory(Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory,
                                                  IRenderedOverlayFactory renderedOverlayFactory,
                                                  OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory,
                                                  TrackTopOverlayFactory trackTopOverlayFactory, EvtenixTrackSportBottomOverlayFactory evtenixTrackSportBottomOverlayFactory) : base(overlayLayoutContainerFactory)
        {
            m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
            m_overlayLayoutPropertiesFactory =
                overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
            m_trackTopOverlayFactory = trackTopOverlayFactory.ThrowIfNull(nameof(trackTopOverlayFactory));
            m_evtenixTrackSportBottomOverlayFactory = evtenixTrackSportBottomOverlayFactory.ThrowIfNull(nameof(evtenixTrackSportBottomOverlayFactory));
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the sequence is enumerated. Each enumeration
        /// rebuilds both rectangles and calls both composite factories again.
        /// </summary>
        protected override IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
        {
            // Top band at the origin, full canvas width and 80 units tall, which scales to about
            // (0, 0, 1, 0.3806).
            IOverlayLayoutProperties topOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 0, s_canvasWidth, 80));

            // Bottom band from y 135.22, 75 tall, ending at about the canvas bottom, 210.22.
            // Scaled it is about (0, 0.6432, 1, 0.3568). Because it sits flush with the edge,
            // ScaleDimensions clips any taller height back to the remaining space.
            IOverlayLayoutProperties trackBottomOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 135.22f, s_canvasWidth, 75));

            // Both composites receive the same readDatum. Each is created only when enumeration
            // reaches its yield.
            yield return m_renderedOverlayFactory.Create(m_trackTopOverlayFactory(readDatum),
                                                         topOverlayLayoutProperties);

            yield return m_renderedOverlayFactory.Create(m_evtenixTrackSportBottomOverlayFactory(readDatum), trackBottomOverlayLayoutProperties);
        }

        /// <summary>
        /// Maps a rectangle in canvas units to fractions of the canvas, shrinking its size so it
        /// does not pass the right or bottom edge; the origin itself is not moved.
        /// </summary>
        private static RectangleF ScaleDimensions(float x, float y, float width, float height)
        {
            // Clipping can only shrink the width: x = 100 with width 375.4 gives 275.4. An x past
            // the canvas edge leaves a negative width.
            width = Min(width, s_canvasWidth - x);
            // Same rule vertically, measured from y.
            height = Min(height, s_canvasHeight - y);

            // Each value is multiplied by the reciprocal of its axis length, so a rectangle inside
            // the canvas maps into the range 0 to 1.
            return new RectangleF(x * s_widthScale, y * s_heightScale, width * s_widthScale, height * s_heightScale);
        }
    }
}
