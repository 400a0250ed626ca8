using System;
using System.Collections.Generic;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using Qualefen.Services;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <inheritdoc path="/docs/members[@name='Overlay']/Overlay"/>
    /// <remarks>This <see cref="IOverlay" /> gathers acceleration from longitudinal and lateral accelerometers.</remarks>
    public class FrictionBubbleOverlay : MultiChannelOverlay, IFrictionBubbleOverlay
    {
        /// <summary>
        /// Buffer size used when no rate limit is set.
        /// </summary>
        private const int s_defaultBufferCapacity = 100;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        private readonly Owned<IOverlayValueBuffer> m_lateralOverlayValueBuffer;
        private readonly Owned<IOverlayValueBuffer> m_longitudinalOverlayValueBuffer;
        private readonly TimeSpan? m_minimumInterval;
        private readonly bool m_limitRate;

        private double m_lastReceivedLongitudinalValue;
        private double m_lateralAcceleration;
        private double m_longitudinalAcceleration;
        private TimeSpan m_lastSampleTime;

        /// <summary>
        /// Initialises a new instance of the <see cref="FrictionBubbleOverlay" /> class.
        /// </summary>
        /// <param name="unitsDatabaseService">An instance of an <see cref="IUnitsDatabaseService"/>.</param>
        /// <param name="overlayValueBufferFactory">
        /// An instance of <see cref="OverlayValueBufferFactory" /> that can instantiate
        /// <see cref="IOverlayValueBuffer" /> instances.
        /// </param>
        /// <param name="overlaysUnitSchemeProvider">
        /// An instance of <see cref="IOverlaysUnitSchemeProvider" /> that defines the units this <see cref="IOverlay" /> supports.
        /// </param>
        /// <param name="readDatum">
        /// Whether or not to read the datum value as well as each sample:
        /// If <see langword="false" /> it is assumed that the system will read the datum value out of band (default);
        /// if <see langword="true" /> it is assumed that each sample and the datum value will come through <see cref="OnNewChannelValue(OverlayValue?, bool)" />.
        /// </param>
        /// <param name="minimumInterval">The minimum rate between samples.</param>
        public FrictionBubbleOverlay(
            IUnitsDatabaseService unitsDatabaseService,
            OverlayValueBufferFactory overlayValueBufferFactory,
            IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum,
            TimeSpan? minimumInterval = null
        )
            : base(new[] { ChannelTags.AccelerometerVehicleX.Value, ChannelTags.AccelerometerVehicleY.Value }, overlaysUnitSchemeProvider, OverlayTags.FrictionBubble, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull();
            // Only a positive interval enables rate limiting; null, zero or negative intervals
            // disable it.
            m_limitRate = minimumInterval.HasValue && (minimumInterval.Value.TotalMilliseconds > 0);
            m_minimumInterval = minimumInterval;
            // Capacity holds about two seconds of rate-limited samples; a 20 ms interval gives 2 *
            // (1000 / 20) = 100 entries.
            var bufferCapacity = m_limitRate ? (int)(2 * (1000 / m_minimumInterval!.Value.TotalMilliseconds)) : s_defaultBufferCapacity;
            _ = overlayValueBufferFactory.ThrowIfNull();
            // Both buffers get the same capacity so their entries stay paired by sample time.
            m_lateralOverlayValueBuffer = overlayValueBufferFactory(bufferCapacity);
            m_longitudinalOverlayValueBuffer = overlayValueBufferFactory(bufferCapacity);
        }

        /// <summary>
        /// Gets the <see cref="UnitTag"/> that defines how the acceleration values are returned.
        /// </summary>
        public UnitTag UnitTag => UnitTags.G;

        /// <summary>
        /// Gets the latest lateral acceleration.
        /// </summary>
        public double LateralAcceleration => m_lateralAcceleration;

        /// <summary>
        /// Gets the latest longitudinal acceleration.
        /// </summary>
        public double LongitudinalAcceleration => m_longitudinalAcceleration;

        /// <summary>
        /// Gets the time of the last added sample.
        /// </summary>
        public TimeSpan LastSampleTime => m_lastSampleTime;

        /// <summary>
        /// Gets the last lateral <see cref="OverlayValue"/>s within the <see cref="IOverlayValueBuffer"/>.
        /// </summary>
        public IEnumerator<OverlayValue> LateralOverlayValueBuffer => m_lateralOverlayValueBuffer.Value.GetEnumerator();

        /// <summary>
        /// Gets the last longitudinal <see cref="OverlayValue"/>s within the <see cref="IOverlayValueBuffer"/>.
        /// </summary>
        public IEnumerator<OverlayValue> LongitudinalOverlayValueBuffer => m_longitudinalOverlayValueBuffer.Value.GetEnumerator();

        /// <inheritdoc />
        protected override bool OnNewChannelValue(string channelTag, OverlayValue? value, bool isDatum)
        {
            // Acceleration is converted from the SI unit to G; a missing value becomes NaN.
            var newValue = value is null ? double.NaN : m_unitsDatabaseService.Convert(value.Value.Value, UnitTags.AccelerationSI, UnitTag);
            // A missing value takes time zero, which is earlier than any later sample time and so
            // clears the buffers below.
            var nextSampleTime = value is null ? TimeSpan.Zero : value.Value.Time;
            // Time going backwards means a seek or restart; old samples would mix with new ones,
            // so both buffers are cleared and the clock reset.
            if (nextSampleTime < m_lastSampleTime)
            {
                m_lateralOverlayValueBuffer.Value.Clear();
                m_longitudinalOverlayValueBuffer.Value.Clear();
                m_lastSampleTime = nextSampleTime;
            }
            // Only X samples produce output; each pairs with the latest Y value seen, so Y only
            // needs to arrive before the X it pairs with.
            if (channelTag == ChannelTags.AccelerometerVehicleX.Value)
            {
                if (m_limitRate && (value is not null))
                {
                    // With a 20 ms interval, an X sample 15 ms after the last stored one is
                    // dropped and reports no update.
                    var elapsedMilliseconds = nextSampleTime.Subtract(m_lastSampleTime).TotalMilliseconds;
                    if (elapsedMilliseconds < m_minimumInterval!.Value.TotalMilliseconds)
                    {
                        return false;
                    }
                }

                // Both properties and both buffers are updated together so lateral and
                // longitudinal entries line up at the same time.
                m_lateralAcceleration = newValue;
                m_longitudinalAcceleration = m_lastReceivedLongitudinalValue;
                m_lateralOverlayValueBuffer.Value.Add(new OverlayValue(newValue, nextSampleTime));
                m_longitudinalOverlayValueBuffer.Value.Add(new OverlayValue(m_lastReceivedLongitudinalValue, nextSampleTime));
                m_lastSampleTime = nextSampleTime;

                return true;
            }
            else if (channelTag == ChannelTags.AccelerometerVehicleY.Value)
            {
                // A Y sample is only cached for the next X sample, so it never reports an update
                // on its own.
                m_lastReceivedLongitudinalValue = newValue;
                return false;
            }

            return false;
        }
    }
}
