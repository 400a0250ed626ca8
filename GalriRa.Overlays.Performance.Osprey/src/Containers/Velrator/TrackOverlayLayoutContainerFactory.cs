/*
 * Produces the Velrator track screen's two rendered overlays: the track top composite in an
 * 81-unit band at the top, and the Velrator bottom composite from y 195. Both are built with the
 * caller's readDatum. Each is paired with layout properties from ScaleDimensions, which clips a
 * canvas-unit rectangle to the canvas and expresses it as fractions. Both bands are 493 units wide
 * on the 495.06 canvas.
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
    /// Builds the Velrator track screen: the shared track top overlay at 81 units, and the same
    /// bottom band the sport layout uses.
    /// </summary>
    public class TrackOverlayLayoutContainerFactory : OverlayLayoutContainerFactory,
                                                      ITrackOverlayLayoutContainerFactory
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
        /// Builds the track top composite from readDatum.
        /// </summary>
        private readonly TrackTopOverlayFactory m_trackTopOverlayFactory;
        /// <summary>
        /// Builds the Velrator bottom composite from readDatum.
        /// </summary>
        private readonly VelratorTrackSportBottomOverlayFactory m_trackSportBottomOverlayFactory;
        /// <summary>
        /// Canvas dimensions identical to the sport and timing factories.
        /// </summary>
        private const float s_canvasWidth = 495.06f;
        private const float s_canvasHeight = 278.3f;
        /// <summary>
        /// This is 1 / 495.06. The shared Velrator scales must stay the reciprocals of the canvas
        /// size, or full-width bands stop mapping to 1.
        /// </summary>
        private const float s_widthScale = 0.0020199572f;
        /// <summary>
        /// Equals 1 / 278.3, so the 81-unit top band scales to about 0.2911, the same height
        /// fraction as the bottom band.
        /// </summary>
        private const float s_heightScale = 0.0035932448f;

        /// <summary>
        /// Each dependency passes through ThrowIfNull before being stored; the container delegate
        /// goes to the base constructor.
        /// </summary>
        public TrackOverlayLayoutContainerFactory(Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory,
                                                  IRenderedOverlayFactory renderedOverlayFactory,
                                                  OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory,
                                                  TrackTopOverlayFactory trackTopOverlayFactory, VelratorTrackSportBottomOverlayFactory trackSportBottomOverlayFactory) : base(overlayLayoutContainerFactory)
        {
            m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
            m_overlayLayoutPropertiesFactory =
                overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
            m_trackTopOverlayFactory = trackTopOverlayFactory.ThrowIfNull(nameof(trackTopOverlayFactory));
            m_trackSportBottomOverlayFactory = trackSportBottomOverlayFactory.ThrowIfNull(nameof(trackSportBottomOverlayFactory));
        }

        /// <summary>
        /// Iterator: the layout and both composites are rebuilt on each enumeration, and the bottom
        /// composite is created only if enumeration gets past the first item.
        /// </summary>
        protected override IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
        {
            // Top band 493 by 81 from the origin, about (0, 0, 0.9958, 0.2911). It is 4 units
            // shorter than the sport layout's top band.
            IOverlayLayoutProperties topOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 0, 493f, 81));

            // Same bottom rectangle as the sport layout, covering 195 to 276 of 278.3. That leaves
            // 114 units empty between the bands, from 81 to 195.
            IOverlayLayoutProperties trackSportBottomOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 195, 493, 81));

            // The same composite factory type feeds the Evtenix track layout, but there it gets an
            // 80-unit band on a 375.4 by 210.22 canvas.
            ITrackTopOverlay overlay1 = m_trackTopOverlayFactory(readDatum);
            yield return m_renderedOverlayFactory.Create(overlay1, topOverlayLayoutProperties);

            // Velrator bottom composite, shared with the sport layout.
            IVelratorTrackSportBottomOverlay overlay = m_trackSportBottomOverlayFactory(readDatum);
            yield return m_renderedOverlayFactory.Create(overlay, trackSportBottomOverlayLayoutProperties);
        }

        /// <summary>
        /// Clips the size to the canvas from the given origin, then scales each value into a
        /// fraction.
        /// </summary>
        private static RectangleF ScaleDimensions(float x, float y, float width, float height)
        {
            // Here 493 is under 495.06 − 0, so the width is kept as given.
            width = Min(width, s_canvasWidth - x);
            // Here 81 is under 278.3 − 195 = 83.3, so the bottom height is kept as given.
            height = Min(height, s_canvasHeight - y);

            // For example, y 195 × 0.0035932448 ≈ 0.7007.
            return new RectangleF(x * s_widthScale, y * s_heightScale, width * s_widthScale, height * s_heightScale);
        }
    }
}
