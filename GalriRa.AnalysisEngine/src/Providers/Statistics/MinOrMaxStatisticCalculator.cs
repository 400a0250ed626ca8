/*
 * Tracks the smallest or largest value of a channel, together with the start time of the segment
 * where it occurred. The constructor picks a comparator from isMin. Add replaces the stored result
 * whenever there is none yet or the comparator says the new value wins. Complete hands back
 * whatever is stored.
 */
using System;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class MinOrMaxStatisticCalculator<TInputValue> : IMinOrMaxStatisticCalculator<TInputValue>
        where TInputValue : struct, IEquatable<TInputValue>
    {
        private readonly IMeasurementArithmeticOperator<TInputValue> m_op;
        private readonly Func<TInputValue, TInputValue, bool> m_comparator;
        private readonly ITimestampedMeasurementFactory m_measurementFactory;
        private ITimestampedMeasurement<TInputValue> m_result;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public MinOrMaxStatisticCalculator(bool isMin, ITimestampedMeasurementFactory measurementFactory, IMeasurementOperatorRepository measurementOperatorRepository)
        {
            measurementOperatorRepository.ThrowIfNull(nameof(measurementOperatorRepository));
            // Both comparators are strict, so on a tie the earlier measurement and its start time
            // are kept.
            m_comparator = isMin ? (Func<TInputValue, TInputValue, bool>)IsLessThan : IsGreaterThan;
            m_measurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));
            m_op = measurementOperatorRepository.GetArithmeticOperator<TInputValue>();
            // Seeds the result with a null value and a null time, which Complete returns unchanged
            // when no valued measurement arrives.
            m_result = m_measurementFactory.Create(default(TInputValue?), default(TimeSpan?));
        }

        public void Add(IMeasurement<TInputValue> measurement, TimeSpan start, TimeSpan end)
        {
            TInputValue? measValue = measurement?.Value;
            if (measValue is TInputValue value)
            {
                TInputValue? resultValue = m_result.Value;
                if (!(resultValue is TInputValue result))
                {
                    // The first valued measurement is taken as it is, since there is nothing to
                    // compare it with.
                    m_result = m_measurementFactory.Create(measurement, start);
                }
                else if (m_comparator(value, result))
                {
                    m_result = m_measurementFactory.Create(measurement, start);
                }
            }
        }

        public IMeasurement Complete()
        {
            return m_result;
        }

        private bool IsLessThan(TInputValue value, TInputValue resultValue)
        {
            // The ordering comes from the repository operator's Compare, read by its sign.
            return m_op.Compare(value, resultValue) < 0;
        }

        private bool IsGreaterThan(TInputValue value, TInputValue resultValue)
        {
            return m_op.Compare(value, resultValue) > 0;
        }
    }
}
