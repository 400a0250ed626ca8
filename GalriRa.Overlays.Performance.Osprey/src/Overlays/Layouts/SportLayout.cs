/*
 * Lays out the sport overlay group. It holds lazily resolved, owned overlay instances, and on each
 * CreateContainer call it wraps each one in a rendered overlay with fixed bounds before building a
 * new layout container. The overlays are resolved only when CreateContainer first reads their Lazy
 * values, and Dispose releases only those that were resolved. Bounds are RectangleF values given
 * as x, y, width and height, and they are passed to the layout properties factory.
 */
using System;
using System.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.Layouts
{
    public class SportLayout : IOverlayGroupLayout
    {
        private readonly IRenderedOverlayFactory m_renderedOverlayFactory;
        private readonly OverlayLayoutPropertiesFactory m_overlayLayoutPropertiesFactory;
        private readonly Func<IOverlayLayoutContainer> m_overlayLayoutContainerFactory;
        /// <summary>
        /// Each overlay field is a Lazy of Owned: Lazy delays resolving until CreateContainer, and
        /// Owned lets this layout dispose the resolved instance together with its dependencies.
        /// </summary>
        private readonly Lazy<Owned<IDateTimeOverlay>> m_dateTimeOverlay;
        private readonly Lazy<Owned<IVehicleSpeedOverlay>> m_vehicleSpeedOverlay;
        private readonly Lazy<Owned<ITachoEngineStartStopOverlay>> m_engineSpeedOverlay;
        private readonly Lazy<Owned<CompositeOverlays.Common.IForcesBrakeAndThrottleOverlay>>
            m_forcesBrakeAndThrottleOverlay;
        private readonly Lazy<Owned<IOdometerOverlay>> m_odometerOverlay;
        private readonly Lazy<Owned<IGearOverlay>> m_gearOverlay;
        /// <summary>
        /// Guards Dispose so that the owned overlays are released at most once.
        /// </summary>
        private bool m_disposed;

        public SportLayout(
            IRenderedOverlayFactory renderedOverlayFactory,
            OverlayLayoutPropertiesFactory overlayLayoutPropertiesFactory,
            Func<IOverlayLayoutContainer> overlayLayoutContainerFactory,
            Lazy<Owned<IDateTimeOverlay>> dateTimeOverlay,
            Lazy<Owned<IVehicleSpeedOverlay>> vehicleSpeedOverlay,
            Lazy<Owned<ITachoEngineStartStopOverlay>> engineSpeedOverlay,
            Lazy<Owned<CompositeOverlays.Common.IForcesBrakeAndThrottleOverlay>> forcesBrakeAndThrottleOverlay,
            Lazy<Owned<IOdometerOverlay>> odometerOverlay,
            Lazy<Owned<IGearOverlay>> gearOverlay
        )
        {
            // Every dependency is null-checked here, so CreateContainer and Dispose use the fields
            // without further checks.
            m_renderedOverlayFactory = renderedOverlayFactory.ThrowIfNull(nameof(renderedOverlayFactory));
            m_overlayLayoutPropertiesFactory =
                overlayLayoutPropertiesFactory.ThrowIfNull(nameof(overlayLayoutPropertiesFactory));
            m_overlayLayoutContainerFactory =
                overlayLayoutContainerFactory.ThrowIfNull(nameof(overlayLayoutContainerFactory));
            m_dateTimeOverlay = dateTimeOverlay.ThrowIfNull(nameof(dateTimeOverlay));
            m_vehicleSpeedOverlay = vehicleSpeedOverlay.ThrowIfNull(nameof(vehicleSpeedOverlay));
            m_engineSpeedOverlay = engineSpeedOverlay.ThrowIfNull(nameof(engineSpeedOverlay));
            m_odometerOverlay = odometerOverlay.ThrowIfNull(nameof(odometerOverlay));
            m_gearOverlay = gearOverlay.ThrowIfNull(nameof(gearOverlay));
            m_forcesBrakeAndThrottleOverlay =
                forcesBrakeAndThrottleOverlay.ThrowIfNull(nameof(forcesBrakeAndThrottleOverlay));
        }

        /// <summary>
        /// Dispose(true) releases the owned overlays, and SuppressFinalize keeps any finalizer from
        /// running afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing when disposing is false or on a later call. The flag is set before the
        /// releases, so a repeated or re-entrant call skips them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_disposed)
            {
                m_disposed = true;
                Dispose(m_dateTimeOverlay);
                Dispose(m_vehicleSpeedOverlay);
                Dispose(m_engineSpeedOverlay);
                Dispose(m_odometerOverlay);
                Dispose(m_gearOverlay);
                Dispose(m_forcesBrakeAndThrottleOverlay);
            }
        }

        /// <summary>
        /// Checks IsValueCreated so that disposing never resolves an overlay that CreateContainer
        /// did not request; only Owned wrappers already created are disposed.
        /// </summary>
        private static void Dispose<T>(Lazy<Owned<T>> instance)
        {
            if (instance.IsValueCreated)
            {
                instance.Value.Dispose();
            }
        }

        /// <summary>
        /// Identifies this layout as the sport group layout.
        /// </summary>
        public OverlayGroupTag Tag => OverlayGroupTags.Sport;

        /// <summary>
        /// Each call builds new rendered overlays but reads the same Lazy values, so the first call
        /// resolves the overlays and later calls reuse them. Calls must come before Dispose,
        /// because Dispose releases the owned instances that those calls would hand out.
        /// </summary>
        public IOverlayLayoutContainer CreateContainer()
        {
            var dateTimeOverlay =
                m_renderedOverlayFactory.Create(m_dateTimeOverlay.Value.Value,
                    m_overlayLayoutPropertiesFactory.Invoke(s_dateTimeOverlayLayoutBounds));
            // Vehicle speed is the only overlay created through CreateFromKeyed with a renderer
            // key; the others use Create without a key.
            var vehicleSpeedOverlay =
                m_renderedOverlayFactory.CreateFromKeyed(m_vehicleSpeedOverlay.Value.Value,
                    m_overlayLayoutPropertiesFactory.Invoke(s_vehicleSpeedOverlayLayoutBounds),
                    OverlayRendererKeys.GMDigitalVehicleSpeedSport);
            var engineSpeedOverlay =
                m_renderedOverlayFactory.Create(m_engineSpeedOverlay.Value.Value,
                    m_overlayLayoutPropertiesFactory.Invoke(s_engineSpeedOverlayLayoutBounds));
            var forcesBrakeAndThrottleOverlay =
                m_renderedOverlayFactory.Create(m_forcesBrakeAndThrottleOverlay.Value.Value,
                    m_overlayLayoutPropertiesFactory.Invoke(s_forcesBrakeAndThrottleOverlayLayoutBounds));
            var odometerOverlay =
                m_renderedOverlayFactory.Create(m_odometerOverlay.Value.Value,
                    m_overlayLayoutPropertiesFactory.Invoke(s_odometerOverlayLayoutBounds));
            var gearOverlay = m_renderedOverlayFactory.Create(m_gearOverlay.Value.Value,
                m_overlayLayoutPropertiesFactory.Invoke(s_gearOverlayLayoutBounds));
            // Passes the container factory and the six rendered overlays to the helper, which
            // returns the container.
            return OverlaysHelper.PopulateNewOverlayLayoutContainer(m_overlayLayoutContainerFactory, dateTimeOverlay,
                vehicleSpeedOverlay, engineSpeedOverlay, forcesBrakeAndThrottleOverlay, odometerOverlay, gearOverlay);
        }

        /// <summary>
        /// Date-time and odometer share x 0.02 and width 0.3. Date-time ends at y 0.035 + 0.155 =
        /// 0.19, and the odometer starts just below it at 0.215.
        /// </summary>
        private static readonly RectangleF s_dateTimeOverlayLayoutBounds = new RectangleF(0.02f, 0.035f, 0.3f, 0.155f);

        private static readonly RectangleF s_odometerOverlayLayoutBounds = new RectangleF(0.02f, 0.215f, 0.3f, 0.0655f);

        /// <summary>
        /// The only bounds computed by a helper rather than written as a literal rectangle.
        /// </summary>
        private static readonly RectangleF s_vehicleSpeedOverlayLayoutBounds =
            OverlaysHelper.HorizontallyCenteredRectangleF(0f, 0.5f, 0.283f);

        /// <summary>
        /// Engine speed spans x 0.344 to 0.801 and y 0.765 to 0.977.
        /// </summary>
        private static readonly RectangleF s_engineSpeedOverlayLayoutBounds =
            new RectangleF(0.344f, 0.765f, 0.457f, 0.212f);

        /// <summary>
        /// Forces, brake and throttle sit left of engine speed, spanning x 0.022 to 0.274 and y
        /// 0.727 to 0.993.
        /// </summary>
        private static readonly RectangleF s_forcesBrakeAndThrottleOverlayLayoutBounds =
            new RectangleF(0.022f, 0.727f, 0.252f, 0.266f);

        /// <summary>
        /// Gear starts at x 0.83, to the right of engine speed, which ends at 0.801.
        /// </summary>
        private static readonly RectangleF s_gearOverlayLayoutBounds = new RectangleF(0.83f, 0.795f, 0.125f, 0.21f);
    }
}
