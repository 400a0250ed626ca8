/*
 * Computes a time-weighted average of a channel's measurements. Add weights each valued
 * measurement by the length of its segment in ticks and folds value times weight into a running
 * total kept in a widened accumulator type, while summing the weights separately. Complete
 * converts both sums to the output type and divides. Every converter and arithmetic operator is
 * fetched once from the operator repository in the constructor, so Add and Complete only combine
 * them.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class AverageStatisticCalculator<TInputValue, TAccumulatorValue, TOutputValue> : IAverageStatisticCalculator<TInputValue, TAccumulatorValue, TOutputValue>
        where TInputValue : struct, IEquatable<TInputValue>
        where TAccumulatorValue : struct, IEquatable<TAccumulatorValue>
        where TOutputValue : struct, IEquatable<TOutputValue>
    {
        private readonly IMeasurementFactory m_measurementFactory;
        private readonly MeasurementConversionOperator<TInputValue, TAccumulatorValue> m_inputToAccumulatorPromoter;
        private readonly MeasurementConversionOperator<ulong, TAccumulatorValue> m_ulongToAccumulatorPromoter;
        private readonly IMeasurementArithmeticOperator<TAccumulatorValue> m_accumulatorOp;
        private readonly MeasurementConversionOperator<TAccumulatorValue, TOutputValue> m_accumulatorToOutputPromoter;
        private readonly MeasurementConversionOperator<ulong, TOutputValue> m_ulongToOutputPromoter;
        private readonly IMeasurementArithmeticOperator<TOutputValue> m_outputOp;
        /// <summary>
        /// Starts at the zero value of the accumulator type, not null, so the first MulAndAdd has a
        /// number to add to.
        /// </summary>
        private TAccumulatorValue? m_total = default(TAccumulatorValue);
        private ulong m_totalWeight;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public AverageStatisticCalculator(IMeasurementFactory measurementFactory, IMeasurementOperatorRepository measurementOperatorRepository)
        {
            m_measurementFactory = measurementFactory ?? throw new ArgumentNullException(nameof(measurementFactory));
            if (measurementOperatorRepository == null)
                throw new ArgumentNullException(nameof(measurementOperatorRepository));
            m_inputToAccumulatorPromoter = measurementOperatorRepository.GetConverter<TInputValue, TAccumulatorValue>();
            m_ulongToAccumulatorPromoter = measurementOperatorRepository.GetConverter<ulong, TAccumulatorValue>();
            m_accumulatorOp = measurementOperatorRepository.GetArithmeticOperator<TAccumulatorValue>();
            m_accumulatorToOutputPromoter = measurementOperatorRepository.GetConverter<TAccumulatorValue, TOutputValue>();
            m_ulongToOutputPromoter = measurementOperatorRepository.GetConverter<ulong, TOutputValue>();
            m_outputOp = measurementOperatorRepository.GetArithmeticOperator<TOutputValue>();
        }

        public void Add(IMeasurement<TInputValue> measurement, TimeSpan start, TimeSpan end)
        {
            TInputValue? measValue = measurement?.Value;
            // Null measurements and measurements without a value are skipped, leaving both the
            // total and the weight unchanged.
            if (measValue is TInputValue value)
            {
                // The segment length in ticks is the weight, so a two-second segment counts twice
                // as much as a one-second one.
                ulong segmentWeight =  (ulong)(end - start).Ticks;
                // Example: value 10 over 2 ticks and then 20 over 1 tick gives a total of 10*2 +
                // 20*1 = 40 and a weight of 3.
                m_total = m_accumulatorOp.MulAndAdd(m_inputToAccumulatorPromoter(value), m_ulongToAccumulatorPromoter(segmentWeight), m_total);
                m_totalWeight += segmentWeight;
            }
        }

        public IMeasurement Complete()
        {
            // Continuing the example, 40 divided by 3 gives about 13.33. Both operands are
            // converted first, so the division uses the output type's arithmetic.
            TOutputValue? result = m_outputOp.Div(m_accumulatorToOutputPromoter(m_total), m_ulongToOutputPromoter(m_totalWeight));
            return m_measurementFactory.Create(result);
        }
    }
}
