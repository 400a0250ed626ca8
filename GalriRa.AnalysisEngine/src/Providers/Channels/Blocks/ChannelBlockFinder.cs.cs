namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Qualefen.Data;
    using DataAccess.Data;

    /// <summary>
    ///   Default implementation of <see cref="IChannelBlockFinder" />.
    /// </summary>
    public class ChannelBlockFinder
      : BinarySearchFinderBase,
        IChannelBlockFinder
    {
        /// <summary>
        ///   <para>
        ///     Creates a new instance of the <see cref="ChannelBlockFinder" /> class.
        ///   </para>
        /// </summary>
        /// <seealso cref="IChannelBlockFinderFactory" />
        [Obsolete("This class should be instantiated via AutoFac.")]
        public ChannelBlockFinder()
        {
        }

        /// <summary>
        ///   Finds the blocks spanning, or between, on the given <paramref name="time" />.
        /// </summary>
        /// <typeparam name="TBlock"> The type of block to find. </typeparam>
        /// <param name="time"> The time used to determine which blocks to seek. </param>
        /// <param name="blocks"> The blocks to search. </param>
        /// <returns>
        ///   A tuple containing a spanning block (when applicable),
        ///   the index of the block closest before <paramref name="time" />,
        ///   and a tuple containing the block spanning or neighboring <paramref name="time" /> or both.
        ///   If no blocks could be identified, the blocks will be default and the index will be -1.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///   Thrown if <paramref name="blocks" /> is null.
        /// </exception>
        public (TBlock Block, int Index, TBlock PreviousBlock) TryFindBlocks<TBlock>(
          TimeSpan time, IReadOnlyList<TBlock> blocks)
          where TBlock : IChannelBlock
        {
            // A null list is rejected up front; an empty list is allowed and simply skips the
            // search loop, returning index -1 with default blocks.
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            // These stay at their "not found" values unless a comparison returns Equal, so every
            // miss yields index -1 and default blocks.
            var index = -1;
            TBlock block = default;
            TBlock previousBlock = default;

            var lowIndex = 0;
            // With Count zero, highIndex is -1 and the loop body never runs.
            var highIndex = blocks.Count - 1;

            // A binary search over blocks sorted by time; each pass halves the range, so 1000
            // blocks take at most about 10 passes.
            while (lowIndex <= highIndex)
            {
                var currentIndex = GetMedian(lowIndex, highIndex);

                var currentBlock = blocks[currentIndex];

                // The first block has no predecessor, so Compare receives default and cannot match
                // through the gap-before-block branch.
                var currentPreviousBlock = currentIndex > 0 ? blocks[currentIndex - 1] : default;

                // A time that falls in the gap after one block and before the next counts as Equal
                // for the later block, so a gap time still finds a block.
                var comparison = Compare(time, currentBlock, currentPreviousBlock);
                if (comparison == Equal)
                {
                    index = currentIndex;
                    block = currentBlock;
                    previousBlock = currentPreviousBlock;

                    break;
                }
                else if (comparison < Equal)
                {
                    // The time precedes the current block, so seek in the first half.
                    highIndex = currentIndex - 1;
                }
                else
                {
                    // The time exceeds the current block, so seek in the second half.
                    lowIndex = currentIndex + 1;
                }
            }

            // On a match, previousBlock is the block just before the found one, or default when
            // the match is the first block.
            return (block, index, previousBlock);
        }

        /// <summary>
        ///   Checks to see if the <paramref name="blocks" /> are monotically increasing,
        ///   and attempts to locate the key corresponding to the given <paramref name="value" />.
        /// </summary>
        /// <typeparam name="TBlock">
        ///   The type used to hold the block information and location within the raw file.
        /// </typeparam>
        /// <typeparam name="TValue">
        ///   The type of the values contained within the <paramref name="blocks" />.
        /// </typeparam>
        /// <param name="value"> The value to find. </param>
        /// <param name="blocks">
        ///   The blocks containing the values to search.
        ///   NOTE: This collection MUST be ordererd in an ascending sequence!
        /// </param>
        /// <param name="providerFactory">
        ///   A function responsible for creating a unique <see cref="IChannelBlockDataProvider" />
        ///   for use in determining the best data provider in which to provide the value.
        /// </param>
        /// <param name="timeRange">
        ///   An optional range which, if supplied, indicates the times of the ecompassing
        ///   block.
        /// </param>
        /// <param name="cancellationToken">
        ///   A token which can be cancelled to indicate the operation(s) should be interrupted and aborted.
        /// </param>
        /// <returns>
        ///   A task that can be used to await asyncronous operations.
        ///   Upon completion, the result contains an instance of the supported <see cref="IChannelBlockDataProvider"/>
        ///   for the <paramref name="value" /> when found; otherwise, <see langword="null" />.
        /// </returns>
        /// <exception cref="ArgumentNullException"
        /// >
        ///   Thrown if <paramref name="blocks" /> or <paramref name="providerFactory" />
        ///   are null.
        /// </exception>
        public async Task<IChannelBlockDataProvider<TValue>?> TryFindMonotonicBlockDataProviderAsync<
            TBlock, TValue>(
            TValue value, IReadOnlyList<TBlock> blocks,
            Func<TBlock, TBlock?, int, IChannelBlockDataProvider<TValue>> providerFactory,
            CancellationToken cancellationToken, ITimeRange? timeRange = null)
            where TValue : struct, IEquatable<TValue>, IComparable<TValue>
        {
            // An empty list is allowed; the loop is skipped and the result is null.
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            if (providerFactory == null)
            {
                throw new ArgumentNullException(nameof(providerFactory));
            }

            IChannelBlockDataProvider<TValue>? blockProvider = null;

            var lowIndex = 0;
            var highIndex = blocks.Count - 1;

            // This binary search relies on the values rising from block to block, so every block
            // touched is first checked for monotonicity.
            while (lowIndex <= highIndex)
            {
                var currentIndex = GetMedian(lowIndex, highIndex);
                // previousBlock stays default for index 0, and the factory must accept that as "no
                // predecessor".
                TBlock? previousBlock = default;

                IChannelBlockDataProvider<TValue>? previousBlockProvider = null;
                if (currentIndex > 0)
                {
                    previousBlock = blocks[currentIndex - 1];
                    // The neighbour's provider gets its own predecessor (index - 2) so it is built
                    // the same way it would be for a direct lookup.
                    previousBlockProvider = providerFactory.Invoke(previousBlock,
                        currentIndex > 1 ? blocks[currentIndex - 2] : default,
                        currentIndex - 1);
                }

                var currentBlock = blocks[currentIndex];
                var currentBlockProvider = providerFactory.Invoke(
                    currentBlock, previousBlock, currentIndex);

                // Both blocks' samples must be loaded before StartValue, EndValue and IsMonotonic
                // are read; loading them together overlaps the waits.
                await Task.WhenAll(
                    currentBlockProvider.LoadSamplesAsync(cancellationToken),
                    previousBlockProvider?.LoadSamplesAsync(cancellationToken) ?? Task.CompletedTask
                ).ConfigureAwait(false);

                // Check an optimization path... if the current block isn't monotonic
                // before continuing, the file *will* be evaluated (may be slow to load),
                // but verifies that blocks are monotonic.
                if (!currentBlockProvider.IsMonotonic
                    || previousBlockProvider?.IsMonotonic == false)
                {
                    // A single non-monotonic block makes value search meaningless for the whole
                    // channel, so the search gives up and returns null rather than a guess.
                    blockProvider = null;

                    break;
                }

                // With a time range, the block's bounds become the values at that range's ends
                // instead of the whole block's first and last values.
                var comparison = timeRange is null
                    ? Compare(value, currentBlockProvider, previousBlockProvider)
                    : await CompareWithRangeAsync(value, currentBlockProvider,
                        previousBlockProvider, timeRange).ConfigureAwait(false);

                // Only the current block's provider is returned; the previous block's provider is
                // used solely for the gap check.
                if (comparison == Equal)
                {
                    blockProvider = currentBlockProvider;

                    break;
                }
                else if (comparison < Equal)
                {
                    // The value precedes the current block, so seek in the first half.
                    highIndex = currentIndex - 1;
                }
                else
                {
                    // The value exceeds the current block, so seek in the second half.
                    lowIndex = currentIndex + 1;
                }

                // The previous provider is rebuilt on each pass because the next median has a
                // different predecessor.
                previousBlockProvider = null;
            }

            // Null means not found, an empty list, or a non-monotonic block.
            return blockProvider;
        }

        /// <summary>
        ///  Compares the value, corresponding to <paramref name="time" />,
        ///  against the block times.
        /// </summary>
        /// <param name="time"> The time used to determine which blocks to seek. </param>
        /// <param name="currentBlock">
        ///   The block to use for comparison.
        /// </param>
        /// <param name="previousBlock">
        ///   The previous block to use for comparision so as to include the
        ///   last sample of the previous block for interpolation.
        /// </param>
        /// <returns>
        ///   A value less than zero when the <paramref name="time" /> precedes
        ///   <paramref name="currentBlock" />;
        ///   zero when <paramref name="time" /> is contained in <paramref name="currentBlock" />
        ///   or falls between the previous block and <paramref name="currentBlock" />;
        ///   or a value greater than zero when <paramref name="time" /> follows <paramref name="currentBlock" />.
        /// </returns>
        /// <remarks>
        ///   <para>
        ///     The <paramref name="time" /> and <paramref name="currentBlock" /> should not be overlapping.
        ///     But since the blocks are managed accross providers, there are cases where the <paramref name="time" />
        ///     may actually be contained within the current block, even though it should technically be contained
        ///     within the block before it.
        ///   </para>
        /// </remarks>
        internal static int Compare<TBlock>(
          TimeSpan time, TBlock currentBlock, TBlock? previousBlock)
          where TBlock : IChannelBlock
        {
            // Check to see if the time is contained within the current block.
            if ((time >= currentBlock.StartTime && time <= currentBlock.EndTime)
                // or the time is before this block but after the previous block
                // *and* the start time of this block is within the previous block.
                || (currentBlock.StartTime > time && previousBlock?.EndTime < time))
            {
                // Equal
                return Equal;
            }

            // If we're here, either the time exceeds the block time,
            // or the time is before this block but after the previous block.

            // Check first half...
            return time <= currentBlock.EndTime ? Before
                // Second half...
                : After;
        }

        /// <summary>
        ///   Compares the value resolved from the <paramref name="currentBlockProvider" />
        ///   to the <paramref name="value" />.
        /// </summary>
        /// <typeparam name="TValue"> The type of value contained within the providers. </typeparam>
        /// <param name="value"> The value to evaluate. </param>
        /// <param name="currentBlockProvider">
        ///   The block provider used as a baseline for comparison.
        /// </param>
        /// <param name="previousBlockProvider">
        ///   An optional provider for evaluating samples which may exist outside the specified block.
        /// </param>
        /// <returns>
        ///   -1 when <paramref name="value" /> precedes the first sample in <paramref name="currentBlockProvider" />;
        ///   0 when contained in the block and therefore is found;
        ///   or 1 when the <paramref name="value" /> exceeds the last sample in <paramref name="currentBlockProvider" />.
        /// </returns>
        internal static int Compare<TValue>(TValue value,
          IChannelBlockDataProvider<TValue> currentBlockProvider,
          IChannelBlockDataProvider<TValue>? previousBlockProvider)
          where TValue : struct, IComparable<TValue>, IEquatable<TValue>
        {
            // Check to see if the value is contained within the current block.
            if ((value.CompareTo(currentBlockProvider.StartValue) >= 0
                    && value.CompareTo(currentBlockProvider.EndValue) <= 0)
                // or the the value is before this block but after the previous block
                // *and* the start time of this block is within the previous block.
                || (currentBlockProvider.StartValue.CompareTo(value) > 0
                    && previousBlockProvider != null
                    && previousBlockProvider.EndValue.CompareTo(value) < 0))
            {
                // Equal
                return Equal;
            }

            // If we're here, either the value exceeds the block value,
            // or the value is before this block but after the previous block.
            return value.CompareTo(currentBlockProvider.EndValue) > 0

                // Second half...
                ? After

                // First half...
                : Before;
        }

        /// <summary>
        /// Works like the value Compare, but the block's start and end values come from the time
        /// range where the block covers those times, falling back to the block's own first and last
        /// values where it does not.
        /// </summary>
        internal static async ValueTask<int> CompareWithRangeAsync<TValue>(TValue value,
          IChannelBlockDataProvider<TValue> currentBlockProvider,
          IChannelBlockDataProvider<TValue>? previousBlockProvider,
          ITimeRange timeRange)
          where TValue : struct, IComparable<TValue>, IEquatable<TValue>
        {
            // GetValueAtAsync is only called after CanProvideValueFor succeeds, and its result is
            // assumed to hold a value.
            var currentBlockStart = currentBlockProvider.CanProvideValueFor(timeRange.Start)
                    ? (await currentBlockProvider.GetValueAtAsync(
                        timeRange.Start, true).ConfigureAwait(false)).Value!.Value
                : currentBlockProvider.StartValue;
            var currentBlockEnd = currentBlockProvider.CanProvideValueFor(timeRange.End)
                    ? (await currentBlockProvider.GetValueAtAsync(
                        timeRange.End, true).ConfigureAwait(false)).Value!.Value
                : currentBlockProvider.EndValue;

            // Check to see if the value is contained within the current block.
            if ((value.CompareTo(currentBlockStart) >= 0
                    && value.CompareTo(currentBlockEnd) <= 0)
                // or the the value is before this block but after the previous block
                // *and* the start time of this block is within the previous block.
                || (currentBlockStart.CompareTo(value) > 0
                    && previousBlockProvider != null
                    && previousBlockProvider.EndValue.CompareTo(value) < 0))
            {
                // Equal
                return Equal;
            }

            // If we're here, either the value exceeds the block value,
            // or the value is before this block but after the previous block.
            return value.CompareTo(currentBlockProvider.EndValue) > 0

                // Second half...
                ? After

                // First half...
                : Before;
        }
    }
}
