/*
 * Shows travelled distance from the distance channel, converted into the unit chosen by the active
 * unit scheme. The raw SI value is kept alongside the displayed one. This lets OnNewChannelValue
 * convert each new sample, and lets UpdateUnit reconvert the last sample when the scheme changes
 * without waiting for new data.
 */
using System;
using Qualefen.Services;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class OdometerOverlay : SingleChannelOverlay, IOdometerOverlay
    {
        /// <summary>
        /// The distance channel is treated as SI length. All conversions start from this unit.
        /// </summary>
        private static readonly UnitTag s_rawDistanceUnit = UnitTags.LengthSI;

        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        /// <summary>
        /// Last raw sample, kept so a unit change can recompute Distance.
        /// </summary>
        private double m_rawDistance;

        public OdometerOverlay(IUnitsDatabaseService unitsDatabaseService, IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum)
            : base(ChannelTags.Distance.Value, overlaysUnitSchemeProvider, OverlayTags.Odometer, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            // Until UpdateUnit runs, Distance is shown in the raw SI unit, and the conversion is
            // from a unit to itself.
            Unit = s_rawDistanceUnit;
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        }

        public UnitTag Unit { get; private set; }

        public double Distance { get; private set; }


        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            m_rawDistance = value.HasValue ? value.Value.Value : double.NaN;

            var newDistanceValue = ConvertDistance(m_rawDistance);

            if (newDistanceValue != Distance)
            {
                Distance = newDistanceValue;
                return true;
            }
            return false;
        }

        protected override bool UpdateUnit(UnitSchemeTag unitSchemeTag)
        {
            // Schemes other than metric, US and UK fall back to the raw SI unit.
            var distanceUnit = s_rawDistanceUnit;
            if (unitSchemeTag == UnitSchemeTags.Metric)
            {
                distanceUnit = UnitTags.Kilometre;
            }
            else if (unitSchemeTag == UnitSchemeTags.US || unitSchemeTag == UnitSchemeTags.UK)
            {
                distanceUnit = UnitTags.Mile;
            }

            if (Unit != distanceUnit)
            {
                Unit = distanceUnit;
                // The last raw sample is reconverted immediately. For example, 2500 raw becomes
                // 2.5 after a switch to kilometres.
                Distance = ConvertDistance(m_rawDistance);

                return true;
            }

            return false;
        }

        private double ConvertDistance(double rawDistance)
        {
            // A missing sample stays NaN instead of being passed to the unit service.
            if (!double.IsNaN(rawDistance))
            {
                return m_unitsDatabaseService.Convert(rawDistance, s_rawDistanceUnit, Unit);
            }

            return rawDistance;
        }
    }
}
