/*
 * Produces the interleaved, time-ordered sample slots for several rate definitions, each slot
 * being a timestamp and the rate due at it. Each rate is seeded at the first multiple of its
 * interval at or after startTick and put in a priority queue. The earliest entry is then
 * repeatedly taken, yielded and put back one interval later. The sequence is lazy and stops at the
 * first slot at or after the end tick.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Collections;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Data
{
    /// <summary>
    /// Calculates and returns the order of the data blocks which must be written into the ChannelsData Tag
    /// </summary>
    /// <example> Parameter M is the number of samples (data blocks) for each channel group; n=0,1,.
    /// <para>Sequence is thus: [TimeStamp 1],[Dn],[Sn_1],[Sn_2],[Sn_3],[TimeStamp 2],[Dn],[Sn_1]...[TimeStamp M],[Dn],[Sn_1]...[TimeStamp 2M]....</para>
    /// </example>
    public class ChannelsDataSampleOrderCalculator : IChannelsDataSampleOrderCalculator
    {
        [ExcludeFromCodeCoverage]
        private readonly record struct Priority (TimeSpan NextTick, TimeSpan Interval) : IComparable<Priority>
        {
            public int CompareTo(Priority other)
            {
                int primaryCompare = NextTick.CompareTo(other.NextTick);
                if (primaryCompare != 0)
                {
                    return primaryCompare;
                }
                else // Secondary compare - Partial Ordering is OK
                {
                    return Interval.CompareTo(other.Interval);
                }
            }
        }

        public IEnumerable<(TimeSpan timestamp, IRateDefinition rate)> GetSampleOrder(TimeSpan startTick, IReadOnlyList<IRateDefinition> rateDefinitions, TimeSpan? endTick = null)
        {
            _ = rateDefinitions.ThrowIfNull();

            IEnumerable<(IRateDefinition rateDefinition, Priority priority)> serializePriorityData = rateDefinitions
                .Select(rateDefinition => (rateDefinition, priority: new Priority(TimeSpan.FromTicks(RoundUp(startTick.Ticks, rateDefinition.Interval.Ticks)), rateDefinition.Interval)));

            PriorityQueue<IRateDefinition, Priority> queue = new(serializePriorityData);

            if (queue.Count == 0)
            {
                throw new ArgumentException(message: "Must not be empty.", paramName: nameof(rateDefinitions));
            }

            queue.TryDequeue(out IRateDefinition element, out Priority priority); // Always true

            // Without an end tick the limit is half of TimeSpan.MaxValue, so adding an interval no
            // larger than that half to a tick below it stays in range.
            TimeSpan endTickValue = endTick ?? TimeSpan.MaxValue / 2;
            while (priority.NextTick < endTickValue)
            {
                yield return (priority.NextTick, element);

                // Advances the yielded rate by one interval and fetches the next earliest entry,
                // which may be that same rate.
                TryEnqueueDequeue(queue, element, new Priority(priority.NextTick + element.Interval, element.Interval), out element, out priority);
            }
        }

        private static long RoundDown(long value, long interval)
        {
            return value - (value % interval);
        }

        private static long RoundUp(long value, long interval)
        {
            // Adding interval - 1 before rounding down gives the smallest multiple at or above
            // value: 5 with interval 4 becomes 8, and 8 stays 8.
            return RoundDown(value + interval - 1, interval);
        }

        private static void TryEnqueueDequeue(PriorityQueue<IRateDefinition, Priority> queue, IRateDefinition extraElement, Priority extraPriority, out IRateDefinition element, out Priority priority)
        {
            Priority peekPriority;
            _ = queue.TryPeek(out IRateDefinition? _, out peekPriority); // Always true
            // A strictly earlier advanced entry is returned without touching the queue; otherwise
            // it is enqueued and the queue's minimum taken instead. With an empty queue
            // peekPriority stays at its zero default, so a positive tick goes through the queue
            // and comes straight back.
            if (extraPriority.CompareTo(peekPriority) < 0)
            {
                element = extraElement;
                priority = extraPriority;
            }
            else
            {
                queue.Enqueue(extraElement, extraPriority);
                queue.TryDequeue(out element, out priority); // Always true
            }
        }
    }
}
