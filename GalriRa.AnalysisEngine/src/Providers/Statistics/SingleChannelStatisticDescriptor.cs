using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    /// <summary>
    /// Base class for statistic descriptors that work off a single channel input.
    /// </summary>
    public abstract class SingleChannelStatisticDescriptor : ISingleChannelStatisticDescriptor,
                                                             ISingleChannelStatisticCalculatorFactory
    {
        /// <summary>
        /// Held as a one-element array so SourceChannelTags can expose it without allocating; the
        /// constructor always fills index 0, which SourceChannelTag relies on.
        /// </summary>
        readonly string[] m_sourceChannelTags;

        /// <summary>
        /// Calculates the hash code based on the derived class type, source channel and any additional context.
        /// </summary>
        /// <returns>An integer hash code.</returns>
        public abstract override int GetHashCode();

        /// <summary>
        /// Tests for equality based on the derived class type, source channel and any additional context.
        /// </summary>
        /// <param name="other">The other descriptor.</param>
        /// <returns>True if considered equal.</returns>
        public abstract bool Equals(IStatisticDescriptor other);

        /// <summary>
        /// Creates a copy of this descriptor but using the given source channel tag.
        /// </summary>
        /// <param name="sourceChannelTag">The source channel tag.</param>
        /// <returns>Clone using the given source channel tag.</returns>
        protected abstract IStatisticDescriptor CloneWithSourceChannels(string sourceChannelTag);

        /// <summary>
        /// Determines the units for the output values of this statistic.
        /// </summary>
        /// <param name="inputUnitTag">The unit tag for the type of the input channel.</param>
        /// <returns>The unit tag for the output of this statistic.</returns>
        public abstract UnitTag GetUnitTag(UnitTag inputUnitTag);

        /// <summary>
        /// Creates a new calculator instance using the given channel, adjusted for the specified range.
        /// </summary>
        /// <typeparam name="TInputValue">The type of the input channel value.</typeparam>
        /// <param name="range">The calculation time range.</param>
        /// <param name="channel">The input channel.</param>
        public abstract ISingleChannelStatisticCalculator<TInputValue> Create<TInputValue>(ITimeRange range, IChannelDataProvider<TInputValue> channel)
            where TInputValue : struct, IEquatable<TInputValue>;

        /// <summary>
        /// Initialises a new instance of the <see cref="SingleChannelStatisticDescriptor"/> class.
        /// </summary>
        /// <param name="channelTag">The input channel tag.</param>
        protected SingleChannelStatisticDescriptor(string channelTag)
        {
            // Rejects null, empty and whitespace tags up front, so every descriptor carries a
            // usable channel tag.
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            m_sourceChannelTags = new[] { channelTag };
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Non-descriptor objects and null are unequal; descriptor comparison is left to the
            // derived Equals overload.
            return obj is IStatisticDescriptor statistic &&
                   Equals(statistic);
        }

        /// <inheritdoc/>
        public IEnumerable<string> SourceChannelTags => m_sourceChannelTags;

        /// <inheritdoc/>
        public string SourceChannelTag => m_sourceChannelTags[0];

        /// <inheritdoc/>
        public ISingleChannelStatisticCalculatorFactory CalculatorFactory => this;

        /// <inheritdoc/>
        public IStatisticDescriptor CloneWithSourceChannels(IEnumerable<string> sourceChannelTags)
        {
            // Only the first tag is used and any extras are ignored; an empty sequence, or a null
            // first tag, raises ArgumentException.
            var channelTag = sourceChannelTags.FirstOrDefault() ?? throw new ArgumentException("A single channel tag must be specified.", nameof(sourceChannelTags));
            // Returns this same instance when the tag is unchanged, so callers can test reference
            // equality to see whether a clone was made.
            return channelTag == SourceChannelTag
                       ? this
                       : CloneWithSourceChannels(channelTag);
        }
    }
}
