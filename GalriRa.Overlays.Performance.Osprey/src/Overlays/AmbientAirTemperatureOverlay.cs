/*
 * Exposes the outside air temperature, converted into the unit that the current unit scheme gives
 * that channel. The last raw reading is kept in SI units, so a unit-scheme change can reconvert it
 * without waiting for a new sample. OnNewChannelValue stores and converts each reading. UpdateUnit
 * picks the unit from channel metadata and reconverts the stored reading. Both return true only
 * when the exposed result changed.
 */
using System;
using GalriRa.AnalysisEngine.Data;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class AmbientAirTemperatureOverlay : SingleChannelOverlay, IAmbientAirTemperatureOverlay
    {
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        private readonly IChannelStore m_channelStore;
        /// <summary>
        /// Holds NaN until a first value arrives, and is reset to NaN whenever a sample is missing.
        /// </summary>
        private double m_rawTemperature = double.NaN;

        public AmbientAirTemperatureOverlay(
            IUnitsDatabaseService unitsDatabaseService,
            IChannelStore channelStore,
            IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum
        )
            : base(
                ChannelTags.OutsideAirTemperature.Value,
                overlaysUnitSchemeProvider,
                OverlayTags.AmbientAirTemperature,
                readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary
            )
        {
            // Starts in SI, so conversions before the first UpdateUnit go from SI to SI.
            Unit = s_rawTemperatureUnit;
            m_channelStore = channelStore.ThrowIfNull(nameof(channelStore));
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
        }

        public UnitTag Unit { get; private set; }
        public double Temperature { get; private set; } = double.NaN;

        protected override bool OnNewChannelValue(OverlayValue? value, bool isDatum)
        {
            m_rawTemperature = value.HasValue ? value.Value.Value : double.NaN;
            double temperature = ConvertTemperature(m_rawTemperature);

            // NaN never equals NaN, so every missing reading returns true, even one right after
            // another.
            if (temperature != Temperature)
            {
                Temperature = temperature;
                return true;
            }

            return false;
        }

        protected override bool UpdateUnit(UnitSchemeTag unitSchemeTag)
        {
            var unit = s_rawTemperatureUnit;
            var (exists, metadata) = m_channelStore.TryGetChannelMetadata(ChannelTags.OutsideAirTemperature.Value);

            if (exists)
            {
                // Falls back to SI when the channel is unknown or its metadata has no unit for
                // this scheme.
                unit = metadata.GetUnitFor(unitSchemeTag) ?? s_rawTemperatureUnit;
            }

            if (Unit != unit)
            {
                Unit = unit;
                Temperature = ConvertTemperature(m_rawTemperature);
                return true;
            }

            return false;
        }

        private double ConvertTemperature(double rawTemperature)
        {
            // NaN is passed through without calling the units service.
            return double.IsNaN(rawTemperature) ? rawTemperature : m_unitsDatabaseService.Convert(rawTemperature, s_rawTemperatureUnit, Unit);
        }

        private static readonly UnitTag s_rawTemperatureUnit = UnitTags.TemperatureSI;
    }
}
