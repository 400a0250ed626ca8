/*
 * Produces the Velrator timing screen's two rendered overlays: a timing top composite over most of
 * the canvas, and a timing bottom composite in the band the sport and track layouts also use. Each
 * band is described in canvas units, clipped and scaled to fractions by ScaleDimensions, and
 * wrapped by the layout-properties delegate. It is then paired with a composite built from
 * readDatum.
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

namespace GalriRa.Overlays.Performance.Osprey.Containers.Velrator
{
    /// <summary>
    /// Builds the Velrator timing screen on the same 495.06 by 278.3 canvas. Its top band is much
    /// taller, to hold speed, modes and the timers.
    /// </summary>
    public class TimingOverlayLayoutContainerFactory : OverlayLayoutContainerFactory,
                                                       ITimingOverlayLayoutContainerFactory
    {
        /// <summary>
        /// Pairs each composite with its layout properties.
        /// </summary>
        private readonly IRenderedOverlayFactory m_renderedOverlayFactory;
        private readonly OverlayLayoutPropertiesFactory m_overlayLayoutPropertiesFactory;
        /// <summary>
        /// Builds the timing top composite from readDatum.
        /// </summary>
        private readonly TimingTopOverlayFactory m_timingTopOverlayFactory;
        /// <summary>
        /// Builds the timing bottom composite from readDatum.
        /// </summary>
        private readonly TimingBottomOverlayFactory m_timingBottomOverlayFactory;
        /// <summary>
        /// Same values as the other Velrator layouts; keep them in step so the shared bottom band
        /// lands in the same place.
        /// </summary>
        private const float s_canvasWidth = 495.06f;
        private const float s_canvasHeight = 278.3f;
        /// <summary>
        /// Equals 1 / 495.06, so the full-width top band scales to width 1.
        /// </summary>
        private const float s_widthScale = 0.0020199572f;
        /// <summary>
        /// Equals 1 / 278.3, so the 197-unit top band scales to about 0.7079.
        /// </summary>
        private const float s_heightScale = 0.0035932448f;

        /// <summary>
        /// Each dependency passes through ThrowIfNull before being stored.
        /// </summary>
        public TimingOverlayLayoutContainerFactory(Func<Owned<IOverlayLayoutContainer>> overlayLayoutContainerFactory,
                                                   IRenderedOverlayFactory renderedOverlayFactory,
                                                   OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory, 
                                                   TimingTopOverlayFactory timingTopOverlayFactory, TimingBottomOverlayFactory timingBottomOverlayFactory) : base(overlayLayoutContainerFactory)
        {
            m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
            m_overlayLayoutPropertiesFactory =
                overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
            m_timingTopOverlayFactory = timingTopOverlayFactory.ThrowIfNull(nameof(timingTopOverlayFactory));
            m_timingBottomOverlayFactory = timingBottomOverlayFactory.ThrowIfNull(nameof(timingBottomOverlayFactory));
        }

        /// <summary>
        /// Iterator: the rectangles and composites are created when enumeration reaches them, again
        /// on every enumeration.
        /// </summary>
        protected override IEnumerable<IRenderedOverlay> CreateRenderedOverlays(bool readDatum)
        {
            // Top band at the origin, full width, 197 tall; 197 is under 278.3, so nothing is
            // clipped and it scales to about (0, 0, 1, 0.7079).
            IOverlayLayoutProperties topOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 0, s_canvasWidth, 197));

            // Bottom band from y 195, 81 tall, about (0, 0.7007, 0.9958, 0.2911). The top band
            // ends at 197, so the two rectangles share the strip from 195 to 197.
            IOverlayLayoutProperties timingBottomOverlayLayoutProperties =
                m_overlayLayoutPropertiesFactory(ScaleDimensions(0, 195, 493, 81));

            // Top composite first, then bottom; both factories get the same readDatum.
            yield return
                m_renderedOverlayFactory.Create(m_timingTopOverlayFactory(readDatum), topOverlayLayoutProperties);
            yield return m_renderedOverlayFactory.Create(m_timingBottomOverlayFactory(readDatum), timingBottomOverlayLayoutProperties);
        }

        /// <summary>
        /// Clips width and height to the space left from the origin, then multiplies every value by
        /// the reciprocal constants to get fractions.
        /// </summary>
        private static RectangleF ScaleDimensions(float x, float y, float width, float height)
        {
            width = Min(width, s_canvasWidth - x);
            height = Min(height, s_canvasHeight - y);

            // For the top band this gives 0 × s_widthScale = 0 and 495.06 × s_widthScale ≈ 1.
            return new RectangleF(x * s_widthScale, y * s_heightScale, width * s_widthScale, height * s_heightScale);
        }
    }
}
