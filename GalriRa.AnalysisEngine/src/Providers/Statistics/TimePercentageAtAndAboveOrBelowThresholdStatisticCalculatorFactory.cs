/*
 * Creates threshold time-percentage calculators and passes them the measurement, operator and
 * units services it was given. Each Create call builds a new calculator with zeroed sums, so every
 * calculation gets its own instance.
 */
using System;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class TimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory :
        ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory
    {
        private readonly IMeasurementFactory              m_measurementFactory;
        private readonly IMeasurementOperatorRepository   m_measurementOperatorRepository;
        private readonly IUnitsDatabaseService            m_unitsDatabaseService;

        public TimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory( IMeasurementFactory measurementFactory, IMeasurementOperatorRepository measurementOperatorRepository, IUnitsDatabaseService unitsDatabaseService )
        {
            m_measurementFactory           = measurementFactory.ThrowIfNull( nameof( measurementFactory ) );
            m_measurementOperatorRepository= measurementOperatorRepository.ThrowIfNull( nameof( measurementOperatorRepository ) );
            m_unitsDatabaseService         = unitsDatabaseService.ThrowIfNull( nameof( unitsDatabaseService ) );
        }

        /// <summary>
        /// The calculator's constructor converts the threshold into inputUnitTag, so a threshold
        /// unit that doesn't fit the channel throws here rather than while data is added.
        /// </summary>
        public ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculator<TInputValue> Create<TInputValue>( UnitTag inputUnitTag,  (UnitTag, double) threshold, bool isAtOrAboveThreshold )
            where TInputValue : struct, IEquatable<TInputValue>
        {
            return new TimePercentageAtAndAboveOrBelowThresholdStatisticCalculator<TInputValue>(inputUnitTag, threshold, isAtOrAboveThreshold, m_measurementFactory, m_measurementOperatorRepository, m_unitsDatabaseService);
        }
    }
}
