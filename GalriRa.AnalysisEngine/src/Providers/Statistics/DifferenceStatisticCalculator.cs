/*
 * Reports the change in a channel across a range. Add remembers the first and the latest
 * measurement that has a value, and Complete subtracts them: last minus first, or first minus last
 * when built as inverse.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class DifferenceStatisticCalculator<TInputValue> : IDifferenceStatisticCalculator<TInputValue>
        where TInputValue : struct, IEquatable<TInputValue>
    {
        private readonly IMeasurementFactory m_measurementFactory;
        private readonly IMeasurementArithmeticOperator<TInputValue> m_outputOp;
        private IMeasurement<TInputValue> m_first;
        private IMeasurement<TInputValue> m_last;

        private readonly bool m_inverse;

        public DifferenceStatisticCalculator(bool inverse, IMeasurementFactory measurementFactory, IMeasurementOperatorRepository measurementOperatorRepository)
        {
            m_measurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));
            m_outputOp = measurementOperatorRepository.ThrowIfNull(nameof(measurementOperatorRepository)).GetArithmeticOperator<TInputValue>();
            m_inverse = inverse;
        }

        public void Add(IMeasurement<TInputValue> measurement, TimeSpan start, TimeSpan end)
        {
            // Null measurements and measurements without a value are ignored, so they can never
            // become the first or last endpoint.
            if (measurement != null && measurement.HasValue)
            {
                if (m_first == null)
                {
                    m_first = measurement;
                }
                m_last = measurement;
            }
        }

        public IMeasurement Complete()
        {
            // Example: a first value of 5 and a last value of 8 give 3, or -3 when inverse. If no
            // valued measurement arrived, both operands are null.
            var difference = m_inverse ? m_outputOp.Sub(m_first?.Value, m_last?.Value) : m_outputOp.Sub(m_last?.Value, m_first?.Value);
            return m_measurementFactory.Create(difference);
        }
    }
}
