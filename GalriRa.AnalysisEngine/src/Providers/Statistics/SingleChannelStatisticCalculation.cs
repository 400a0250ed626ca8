/*
 * Feeds one channel's samples over a time range into a set of statistic calculators and collects
 * each calculator's final measurement. Calculators are registered with Add. CalculateAsync then
 * picks a weighting scheme from the channel's interpolation mode and streams the range's samples
 * plus extra trailing entries. It hands every calculator each value together with the time span
 * that value covers. Under sample-and-hold a value covers the span up to the next sample; under
 * linear interpolation it covers the span between the midpoints to its neighbours. After
 * completion the calculator list is emptied, so each registered calculator is completed at most
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;
using Qualefen.Exceptions;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    /// <summary>
    /// Calculates one or more simple statistics using a given channel as input.
    /// </summary>
    /// <typeparam name="TInputValue">The input channel data type.</typeparam>
    public class SingleChannelStatisticCalculation<TInputValue> : ISingleChannelStatisticCalculation<TInputValue>
        where TInputValue : struct, IEquatable<TInputValue>
    {
        readonly IChannelDataProvider<TInputValue> m_channel;
        readonly ITimeRange m_range;
        /// <summary>
        /// Calculators share one pass over the channel data; each receives the same Add calls, in
        /// registration order.
        /// </summary>
        readonly List<ISingleChannelStatisticCalculator<TInputValue>> m_calculators = new List<ISingleChannelStatisticCalculator<TInputValue>>();

        /// <summary>
        /// Initialises a new instance of the <see cref="SingleChannelStatisticCalculation{TInputValue}" /> class.
        /// </summary>
        /// <param name="channel">The input channel.</param>
        /// <param name="range">The calculation time range.</param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public SingleChannelStatisticCalculation(IChannelDataProvider<TInputValue> channel, ITimeRange range)
        {
            m_channel = channel.ThrowIfNull(nameof(channel));
            m_range = range.ThrowIfNull(nameof(range));
        }

        /// <inheritdoc />
        public void Add(ISingleChannelStatisticCalculator<TInputValue> calculator)
        {
            calculator.ThrowIfNull(nameof(calculator));
            m_calculators.Add(calculator);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<IMeasurement>> CalculateAsync(CancellationToken cancellationToken = default)
        {
            var results = new List<IMeasurement>(m_calculators.Count);
            // With no calculators the channel is never read and an empty list is returned.
            if (m_calculators.Count > 0)
            {
                switch (m_channel.InterpolationMode)
                {
                    case InterpolationMode.SampleAndHold:
                        await AccumulateSampleAndHoldSamples(cancellationToken)
                            .ConfigureAwait(false);
                        break;

                    case InterpolationMode.Linear:
                        await AccumulateLinearSamples(cancellationToken)
                            .ConfigureAwait(false);
                        break;

                    default:
                        throw new UnexpectedEnumValueException(nameof(InterpolationMode), (int)m_channel.InterpolationMode, typeof(InterpolationMode));
                }

                foreach (var calculator in m_calculators)
                    results.Add(calculator.Complete());

                // Because of this clearing, a repeated call returns an empty list unless new
                // calculators are added first.
                m_calculators.Clear();
            }

            return results;
        }

        async Task AccumulateLinearSamples(CancellationToken cancellationToken)
        {
            var value = await m_channel.GetValueAtAsync(m_range.Start, cancellationToken)
                                       .ConfigureAwait(false);
            var time = m_range.Start;
            var nextTime = m_range.Start;
            var nextValue = value;
            // Seeding time, nextTime and the midpoint at Start makes the first Add cover Start up
            // to the midpoint between Start and the first sample.
            var semiNextTime = GetMidpoint(time, nextTime);

            // The trailing entries supply the value at End and then a null marker. The marker only
            // closes End's half-interval, and its value is never passed to calculators.
            await using var iterator = m_channel.GetDataInRangeAsync(m_range, cancellationToken)
                                                .Concat(GetLinearAccumulationTrailingData(cancellationToken))
                                                .GetAsyncEnumerator(cancellationToken);

            while (await iterator.MoveNextAsync()
                                 .ConfigureAwait(false))
            {
                var prevTime = time;
                var prevSemiNextTime = semiNextTime;

                time = nextTime;
                var prevValue = nextValue;
                nextTime = iterator.Current.Time;
                nextValue = iterator.Current.Value;
                semiNextTime = GetMidpoint(time, nextTime);

                // Example: Start 0, one sample a at 4, End 10 with value e gives Add(start
                // value,0,2), Add(a,2,7), Add(e,7,10).
                foreach (var calculator in m_calculators)
                    calculator.Add(prevValue, prevSemiNextTime, semiNextTime);
            }
        }

        async IAsyncEnumerable<(TimeSpan Time, IMeasurement<TInputValue>? Value)> GetLinearAccumulationTrailingData([EnumeratorCancellation] CancellationToken cancellationToken)
        {
            var value = await m_channel.GetValueAtAsync(m_range.End, cancellationToken)
                                       .ConfigureAwait(false);

            yield return (m_range.End, value);
            yield return (m_range.End, null);
        }

        /// <summary>
        /// For non-negative tick counts, reading the unchecked sum as unsigned keeps the halved
        /// result correct even when the sum exceeds long.MaxValue. Integer division truncates, so
        /// the midpoint of 2 and 7 ticks is 4.
        /// </summary>
        static TimeSpan GetMidpoint(TimeSpan start, TimeSpan end) => TimeSpan.FromTicks((long)((ulong)(start.Ticks + end.Ticks) / 2));

        async Task AccumulateSampleAndHoldSamples(CancellationToken cancellationToken)
        {
            var value = await m_channel.GetValueAtAsync(m_range.Start, cancellationToken)
                                       .ConfigureAwait(false);
            var nextTime = m_range.Start;
            var nextValue = value;

            await using var iterator = m_channel.GetDataInRangeAsync(m_range, cancellationToken)
                                                .Concat(GetSampleAndHoldTrailingData().ToAsyncEnumerable())
                                                .GetAsyncEnumerator(cancellationToken);

            while (await iterator.MoveNextAsync()
                                 .ConfigureAwait(false))
            {
                var previous = nextTime;
                var previousValue = nextValue;
                nextTime = iterator.Current.Time;
                nextValue = iterator.Current.Value;

                // Example: Start 0, value 5 at 2 and value 7 at 6, End 10 gives Add(start
                // value,0,2), Add(5,2,6), Add(7,6,10).
                foreach (var calculator in m_calculators)
                    calculator.Add(previousValue, previous, nextTime);
            }

            // Only the time of this entry is used: it closes the last held value's interval at
            // End.
            IEnumerable<(TimeSpan Time, IMeasurement<TInputValue>? Value)> GetSampleAndHoldTrailingData()
            {
                yield return (m_range.End, null);
            }
        }
    }
}
