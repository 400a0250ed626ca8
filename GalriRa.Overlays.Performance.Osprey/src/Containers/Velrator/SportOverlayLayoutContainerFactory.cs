/*
 * Produces the two rendered overlays of the Velrator sport screen. The sport top composite and the
 * Velrator bottom composite are each built with the caller's readDatum. Each is paired with layout
 * properties from ScaleDimensions, which clips a canvas-unit rectangle to the canvas and expresses
 * it as fractions. Neither band spans the full width: both are 493 units wide on a 495.06 canvas.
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
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Velrator;

namespace GalriRa.Overlays.Performance.Osprey.Containers.Velrator
{
    /// <summary>
    /// Builds the Velrator sport screen on a 495.06 by 278.3 canvas: a top band of 85 units, an
    /// empty gap, then a bottom band from 195.
    /// </summary>
    public class SportOverlayLayoutContainerFactory : OverlayLayoutContainerFactory,
                                                      ISportOverlayLayoutContainerFactory
    {
        /// <summary>
        /// Pairs each composite with its layout properties.
        /// </summary>
        private readonly IRenderedOverlayFactory m_renderedOverlayFactory;
        /// <summary>
        /// Invoked with a fractional RectangleF to get one band's layout properties.
        /// </summary>
        private readonly OverlayLayoutPropertiesFactory m_overlayLayoutPropertiesFactory;
        /// <summary>
        /// Builds the sport top composite from readDatum.
        /// </summary>
        private readonly SportTopOverlayFactory m_sportTopOverlayFactory;
        /// <summary>
        /// Builds the Velrator bottom composite from readDatum.
        /// </summary>
        private readonly VelratorTrackSportBottomOverlayFactory m_trackSportBottomOverlayFactory;
        /// <summary>
        /// Shared Velrator canvas size; the timing and track factories repeat these four constants
        /// with the same values.
        /// </summary>
        private const float s_canvasWidth = 495.06f;
        private const float s_canvasHeight = 278.3f;
        /// <summary>
        /// Equals 1 / 495.06, so a 493-unit width scales to about 0.9958.
        /// </summary>
        private const float s_widthScale = 0.0020199572f;
        /// <summary>
        /// Equals 1 / 278.3, so the 85-unit top band scales to about 0.3054 of the height.
        /// </summary>
        private const float s_heightScale = 0.0035932448f;

        /// <summary>
        /// Every dependency passes through ThrowIfNull before it is stored; the container delegate
        /// goes to the base constructor.
        /// </summary>
        public SportOverlayLayoutContainerFactory(Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory,
                                                  IRenderedOverlayFactory renderedOverlayFactory,
                                                  OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory,
                                                  SportTopOverlayFactory sportTopOverlayFactory, VelratorTrackSportBottomOverlayFactory trackSportBottomOverlayFactory) : base(overlayLayoutContainerFactory)
        {
            m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
            m_overlayLayoutPropertiesFactory =
                overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
            m_sportTopOverlayFactory = sportTopOverlayFactory.ThrowIfNull(nameof(sportTopOverlayFactory));
            m_trackSportBottomOverlayFactory = trackSportBottomOverlayFactory.ThrowIfNull(nameof(trackSportBottomOverlayFactory));
        }

        /// <summary>
        /// Iterator: both rectangles and both composites are created afresh on each enumeration,
        /// not at construction.
        /// </summary>
        protected override IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
        {
            // Top band 493 by 85 from the origin, about (0, 0, 0.9958, 0.3054). The right 2.06
            // units of the canvas stay uncovered.
            IOverlayLayoutProperties topOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 0, 493f, 85));

            // Bottom band from y 195, 81 tall, ending at 276, which is 2.3 units above the canvas
            // bottom. Here min(81, 278.3 − 195 = 83.3) keeps 81, so it scales to about (0, 0.7007,
            // 0.9958, 0.2911).
            IOverlayLayoutProperties trackSportBottomOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 195, 493, 81));

            // Each composite is created just before it is yielded, so a consumer that stops after
            // the first item never calls the bottom factory.
            ISportTopOverlay overlay1 = m_sportTopOverlayFactory(readDatum);
            yield return m_renderedOverlayFactory.Create(overlay1, topOverlayLayoutProperties);


            // Same composite factory type the Velrator track layout uses for its bottom band.
            IVelratorTrackSportBottomOverlay overlay3 = m_trackSportBottomOverlayFactory(readDatum);
            yield return m_renderedOverlayFactory.Create(overlay3, trackSportBottomOverlayLayoutProperties);
        }

        /// <summary>
        /// Clips the size to what remains of the canvas from the origin, then scales every value by
        /// the reciprocal constants into fractions.
        /// </summary>
        private static RectangleF ScaleDimensions(float x, float y, float width, float height)
        {
            // Both bands here fit inside 495.06, so the 493 width passes through unchanged.
            width = Min(width, s_canvasWidth - x);
            height = Min(height, s_canvasHeight - y);

            return new RectangleF(x * s_widthScale, y * s_heightScale, width * s_widthScale, height * s_heightScale);
        }
    }
}
