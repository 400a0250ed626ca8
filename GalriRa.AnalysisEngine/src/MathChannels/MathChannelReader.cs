/*
 * Works out the time blocks over which a math channel can be computed. ReadAsync asks the provider
 * repository cache for each input channel's block sequence in input order; if any input has no
 * repository, the whole result is empty. The sequences are then folded together: the first input's
 * blocks become math blocks directly, and each later input narrows the running result to the
 * overlapping time ranges, with end times cut back to whole multiples of the math channel
 * interval. The pairwise intersection is an iterator, so the block comparisons run only when the
 * result is enumerated.
 */
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class MathChannelReader : IMathChannelReader
    {
        private readonly PeriodicMathChannelBlockFactory m_mathChannelBlockFactory;

        [Obsolete("Instantiate via Autofac")]
        public MathChannelReader(PeriodicMathChannelBlockFactory mathChannelBlockFactory)
        {
            m_mathChannelBlockFactory = mathChannelBlockFactory ?? throw new ArgumentNullException(nameof(mathChannelBlockFactory));
        }

        public async ValueTask<IEnumerable<IPeriodicMathChannelBlock>> ReadAsync(IMathChannel mathChannel,
            IChannelBlockDataProviderRepositoryCache providerRepositoryCache, CancellationToken cancellationToken = default)
        {
            _ = mathChannel ?? throw new ArgumentNullException(nameof(mathChannel));
            _ = providerRepositoryCache ?? throw new ArgumentNullException(nameof(providerRepositoryCache));

            // Capacity matches the input count, one block sequence per input.
            List<IEnumerable<IChannelBlock>> blocks = new List<IEnumerable<IChannelBlock>>(mathChannel.Inputs.Count);

            foreach (IChannel channel in mathChannel.Inputs.Select(c => c.Channel))
            {
                cancellationToken.ThrowIfCancellationRequested();

                // A result that is null or not an IChannelBlockDataProviderRepository counts as a
                // missing input.
                if (await providerRepositoryCache.GetOrCreateAsync(channel, cancellationToken).ConfigureAwait(false) is
                    IChannelBlockDataProviderRepository providerRepository)
                {
                    blocks.Add(providerRepository.Blocks);
                }
                else
                {
                    // One missing input makes the math channel impossible to compute anywhere, so
                    // nothing is returned rather than a partial result.
                    return Enumerable.Empty<IPeriodicMathChannelBlock>();
                }
            }

            return GetIntersections(blocks, mathChannel, cancellationToken);
        }

        private IEnumerable<IPeriodicMathChannelBlock> GetIntersections(IEnumerable<IEnumerable<IChannelBlock>> channelBlocks,
            IMathChannel mathChannel, CancellationToken cancellationToken = default)
        {
            IEnumerable<IPeriodicMathChannelBlock>? intersectionBlocks = null;

            foreach (IEnumerable<IChannelBlock> blocks in channelBlocks)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (intersectionBlocks == null)
                {
                    // The first input's blocks keep their own start and end times without
                    // truncation; continuity is copied from periodic blocks and is false for any
                    // other block type.
                    intersectionBlocks = blocks.Select(block =>
                    {
                        bool isContinuous = false;

                        if (block is IPeriodicChannelBlock periodicBlock)
                        {
                            isContinuous = periodicBlock.IsContinuous;
                        }

                        return m_mathChannelBlockFactory(block.StartTime, block.EndTime, mathChannel.Interval, isContinuous);
                    });
                }
                else
                {
                    // Each later input narrows the running result, so with inputs A, B and C the
                    // result is (A ∩ B) ∩ C.
                    intersectionBlocks = GetIntersections(intersectionBlocks, blocks, mathChannel);
                }
            }

            return intersectionBlocks!;
        }

        /// <summary>
        /// Walks both block sequences in step, like a merge, which relies on each sequence being in
        /// time order without overlaps. Each pair of current blocks yields its overlap, then the
        /// block that ends first is advanced; the walk stops when either sequence runs out.
        /// </summary>
        private IEnumerable<IPeriodicMathChannelBlock> GetIntersections(IEnumerable<IPeriodicMathChannelBlock> first, IEnumerable<IChannelBlock> second, IMathChannel mathChannel)
        {
            using var firstEnumerator = first.GetEnumerator();
            using var secondEnumerator = second.GetEnumerator();

            // End of the last emitted overlap, used to decide whether the next one continues it;
            // null until the first overlap.
            TimeSpan? previousBlockEndTime = null;

            if (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
            {
                while (true)
                {
                    // Calculate the intersection of the two blocks as a new continuous block.
                    TimeSpan intersectingBlockStart = Qualefen.Data.Math.Max(firstEnumerator.Current.StartTime, secondEnumerator.Current.StartTime);
                    TimeSpan intersectingBlockEnd = Qualefen.Data.Math.Min(firstEnumerator.Current.EndTime, secondEnumerator.Current.EndTime);

                    // Blocks that only touch still give a zero-length overlap, which is emitted.
                    // Example: first [0 s, 10 s] and second [4 s, 12 s] give [4 s, 10 s].
                    if (intersectingBlockStart <= intersectingBlockEnd)
                    {
                        bool isContinuous = IsContinuous(previousBlockEndTime, intersectingBlockStart, mathChannel);
                        TimeSpan blockEndTime = CalculateTruncatedBlockEndTime(intersectingBlockStart, intersectingBlockEnd, mathChannel);

                        yield return m_mathChannelBlockFactory(intersectingBlockStart, blockEndTime, mathChannel.Interval, isContinuous);
                        // Stores the untruncated overlap end, not blockEndTime, so continuity is
                        // measured from where the inputs overlapped.
                        previousBlockEndTime = intersectingBlockEnd;
                    }

                    // Advances whichever block ends first; on equal ends the second advances.
                    // Example: first ends at 10 s and second at 12 s, so first moves on and its
                    // next block is compared with the same second block.
                    if (firstEnumerator.Current.EndTime < secondEnumerator.Current.EndTime)
                    {
                        if (!firstEnumerator.MoveNext())
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (!secondEnumerator.MoveNext())
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first block is always continuous; a later block is continuous only when it starts
        /// exactly one interval after the previous end. Example: previous end 10 s, interval 0.1 s,
        /// start 10.1 s gives true, start 10.2 s gives false.
        /// </summary>
        internal static bool IsContinuous(TimeSpan? previousBlockEndTime, TimeSpan nextBlockStartTime, IMathChannel mathChannel)
        {
            return !previousBlockEndTime.HasValue || nextBlockStartTime == previousBlockEndTime.Value + mathChannel.Interval;
        }

        /// <summary>
        /// Example: start 4 s, end 10.25 s, interval 0.5 s gives a span of 6.25 s, 12 whole
        /// intervals, and an end time of 4 s + 6 s = 10 s. A zero interval throws
        /// DivideByZeroException from the tick division.
        /// </summary>
        private static TimeSpan CalculateTruncatedBlockEndTime(TimeSpan intersectingBlockStart, TimeSpan intersectingBlockEnd,
            IMathChannel mathChannel)
        {
            // Need the block to contain complete input, not just from the min interval of the two inputs, but also at the calculate interval.
            TimeSpan blockTimespan = intersectingBlockEnd - intersectingBlockStart;
            long numWholeIntervals = blockTimespan.Ticks / mathChannel.Interval.Ticks;                    // Discard any partial interval at the end of the block.

            TimeSpan blockEndTime = intersectingBlockStart + mathChannel.Interval.Multiply(numWholeIntervals);  // Don't need to test for < datum period, as the Max of the start times is always >= datum period.
            return blockEndTime;
        }
    }
}
