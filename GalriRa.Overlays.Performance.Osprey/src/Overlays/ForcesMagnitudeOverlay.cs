/*
 * Combines the vehicle X and Y accelerometer channels into a single force magnitude in G. Each
 * incoming sample is converted from SI acceleration to G. A Y sample is stored in m_lat and an X
 * sample in m_long. G is the Euclidean length of the two, so 0.3 and 0.4 give 0.5. A sample
 * reports a change only when the stored component differs from the new value.
 */
using System;
using Qualefen.Services;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class ForcesMagnitudeOverlay : MultiChannelOverlay, IForcesMagnitudeOverlay
    {
        private IUnitsDatabaseService m_unitsDatabaseService;
        private double m_lat;
        private double m_long;

        public ForcesMagnitudeOverlay(IUnitsDatabaseService unitsDatabaseService, IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum)
            : base(new[] { ChannelTags.AccelerometerVehicleX.Value, ChannelTags.AccelerometerVehicleY.Value }, overlaysUnitSchemeProvider, OverlayTags.ForcesMagnitude, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        }

        /// <summary>
        /// Computed on each read from the latest stored components. If either component is NaN, the
        /// result is NaN.
        /// </summary>
        public double G => Math.Sqrt(m_lat * m_lat + m_long * m_long);

        protected override bool OnNewChannelValue(string channelTag, OverlayValue? value, bool isDatum)
        {
            // A missing sample becomes NaN. Because NaN never equals the stored value, it is
            // always written and reported.
            var result = value.HasValue ? m_unitsDatabaseService.Convert(value.Value.Value, UnitTags.AccelerationSI, UnitTags.G) : double.NaN;

            if (channelTag == ChannelTags.AccelerometerVehicleY.Value && result != m_lat)
            {
                m_lat = result;
                return true;
            }
            if (channelTag == ChannelTags.AccelerometerVehicleX.Value && result != m_long)
            {
                m_long = result;
                return true;
            }
            return false;
        }
    }
}
