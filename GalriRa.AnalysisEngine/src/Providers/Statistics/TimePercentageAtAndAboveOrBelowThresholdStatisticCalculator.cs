/*
 * Works out what percentage of a channel's time, summed over consecutive time segments, its value
 * stayed at or above, or at or below, a threshold. The constructor converts the threshold once
 * into the channel's unit and value type and fixes the comparison. Add then sums the durations,
 * and Complete turns the two sums into a percent measurement.
 */
using System;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class TimePercentageAtAndAboveOrBelowThresholdStatisticCalculator<TInputValue> :
        ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculator<TInputValue>
        where TInputValue : struct, IEquatable<TInputValue>
    {
        private readonly TInputValue                      m_threshold;
        private readonly IMeasurementFactory              m_measurementFactory;
        private readonly IMeasurementArithmeticOperator<TInputValue> m_op;

        /// <summary>
        /// Starts as a zero measurement, which is what Complete returns when no time has been
        /// added.
        /// </summary>
        private IMeasurement<double> m_result;

        private TimeSpan m_totalDuration     = TimeSpan.Zero;
        private TimeSpan m_thresholdDuration = TimeSpan.Zero;

        private readonly Func<TInputValue, bool> m_comparator;

        public TimePercentageAtAndAboveOrBelowThresholdStatisticCalculator(
            UnitTag                         inputUnitTag,
            (UnitTag, double)               threshold,
            bool                            isAtOrAboveThreshold,
            IMeasurementFactory             measurementFactory,
            IMeasurementOperatorRepository  measurementOperatorRepository,
            IUnitsDatabaseService           unitsDatabaseService)
        {
            m_op = measurementOperatorRepository.ThrowIfNull( nameof( measurementOperatorRepository ) ).GetArithmeticOperator<TInputValue>();

            m_measurementFactory    = measurementFactory.ThrowIfNull( nameof( measurementFactory ) );
            m_result                = measurementFactory.Create<double>( 0 );

            var converter   = measurementOperatorRepository.GetConverter<double, TInputValue>();
            var thresholdValue = ConvertValue( threshold.Item1, threshold.Item2, inputUnitTag, unitsDatabaseService.ThrowIfNull( nameof( unitsDatabaseService ) ) );
            // A value equal to the threshold counts in both directions, because both comparisons
            // are inclusive.
            if ( converter( thresholdValue ) is TInputValue value )
            {
                m_threshold = value;
                if ( isAtOrAboveThreshold )
                {
                    m_comparator = IsAboveOrAtThreshold;
                }
                else
                {
                    m_comparator = IsBelowOrAtThreshold;
                }
            }
            else
            {
                // Without a usable converted threshold the outcome is fixed for every value: a
                // positive threshold is taken to lie above all values, so at-or-above never counts
                // and at-or-below always does, and zero or negative gives the reverse.
                if ( thresholdValue > 0 )
                {
                    m_comparator = _ => !isAtOrAboveThreshold;
                }
                else
                {
                    m_comparator = _ => isAtOrAboveThreshold;
                }
            }
        }

        /// <summary>
        /// Every segment adds to the total time, but a null measurement or a value that is not a
        /// TInputValue never adds to the threshold time.
        /// </summary>
        public void Add( IMeasurement<TInputValue> measurement, TimeSpan start, TimeSpan end )
        {
            var duration = end.Subtract( start );
            m_totalDuration = m_totalDuration.Add( duration );

            if ( measurement?.Value is TInputValue value )
            {
                if ( m_comparator( value ) )
                {
                    m_thresholdDuration = m_thresholdDuration.Add( duration );
                }
            }
        }

        public IMeasurement Complete()
        {
            // Example: segments 0–2 s with value 5 and 2–10 s with value 1, with an at-or-above
            // threshold of 3, give 2 s of 10 s, so 20.0. The sums are not reset, so repeated calls
            // return the running figure.
            if ( m_totalDuration > TimeSpan.Zero )
            {
                double total        = m_totalDuration.Ticks;
                double accelerating = m_thresholdDuration.Ticks;

                var value           = (accelerating / total) * 100.0;

                m_result = m_measurementFactory.Create<double>( value );
            }

            return m_result;
        }

        /// <summary>
        /// Throws NotSupportedException when the threshold's unit does not belong to the input
        /// unit's quantity; otherwise converts the number from that unit into the input unit, e.g.
        /// a threshold in km/h for a channel in m/s.
        /// </summary>
        private static double ConvertValue( UnitTag valueUnitTag, double value, UnitTag inputUnitTag, IUnitsDatabaseService unitsDatabaseService )
        {
            var quantityTag = new QuantityTag( inputUnitTag );

            var isValidUnit = unitsDatabaseService.IsValidUnit( quantityTag, valueUnitTag );
            if ( !isValidUnit )
            {
                throw new NotSupportedException( $"Unit '{valueUnitTag}' is not a valid unit for quantity '{quantityTag}'." );
            }

            return unitsDatabaseService.Convert( value, valueUnitTag, inputUnitTag );
        }

        private bool IsBelowOrAtThreshold( TInputValue value ) => m_op.Compare( value, m_threshold ) <= 0;
        private bool IsAboveOrAtThreshold( TInputValue value ) => m_op.Compare( value, m_threshold ) >= 0;
    }
}
