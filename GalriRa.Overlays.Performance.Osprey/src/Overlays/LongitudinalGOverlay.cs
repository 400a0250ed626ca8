/*
 * Exposes the vehicle Y accelerometer channel converted from SI acceleration to G as the
 * longitudinal G value. It reports a change only when the converted value differs from the current
 * G.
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
    public class LongitudinalGOverlay : SingleChannelOverlay, ILongitudinalGOverlay
    {
        private IUnitsDatabaseService m_unitsDatabaseService;

        public LongitudinalGOverlay(IUnitsDatabaseService unitsDatabaseService, IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum)
            : base(ChannelTags.AccelerometerVehicleY.Value, overlaysUnitSchemeProvider, OverlayTags.LongitudinalG, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        }

        public double G { get; private set; }

        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            // A missing sample becomes NaN. Because NaN never equals G, each missing sample is
            // written and reported as a change.
            var result = value.HasValue ? m_unitsDatabaseService.Convert(value.Value.Value, UnitTags.AccelerationSI, UnitTags.G) : double.NaN;
            if (result != G)
            {
                G = result;
                return true;
            }
            return false;
        }
    }
}
