/*
 * Immutable holder for one channel's stored description: identity, text tags, flags, sample
 * interval, raw and converted ranges, and the linear scaling multiplier and offset. The
 * constructor only rejects null references; numeric values and ranges are stored as given without
 * checks, so, for example, a minimum above its maximum is accepted.
 */
using Qualefen.Data;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc cref="IChannelProperties"/>
    public class ChannelProperties : IChannelProperties
    {
        /// <inheritdoc/>
        public ChannelProperties(
            uint identifier,
            string name,
            string description,
            string quantityTag,
            string unitTag,
            IEnumerable<ChannelFlags> flags,
            ulong interval,
            int minimumRawValue,
            int maximumRawValue,
            double minimumConvertedValue,
            double maximumConvertedValue,
            double multiplier,
            double offset,
            InterpolationMode interpolationMode)
        {
            // Null checks cover the four strings and the flags; empty or whitespace strings are
            // accepted, so any fallback name, like the one the properties converter builds, has to
            // be applied by the consumer.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Description = description ?? throw new ArgumentNullException(nameof(description));
            Identifier = identifier;
            QuantityTag = quantityTag ?? throw new ArgumentNullException(nameof(quantityTag));
            UnitTag = unitTag ?? throw new ArgumentNullException(nameof(unitTag));
            // The sequence is kept as the same reference rather than copied, so a lazily evaluated
            // sequence is enumerated again on every read of Flags.
            Flags = flags ?? throw new ArgumentNullException(nameof(flags));
            // The interval stays a raw ulong here; the properties converter treats it as a tick
            // count when it builds a TimeSpan.
            Interval = interval;
            MinimumRawValue = minimumRawValue;
            MaximumRawValue = maximumRawValue;
            MinimumConvertedValue = minimumConvertedValue;
            MaximumConvertedValue = maximumConvertedValue;
            Multiplier = multiplier;
            Offset = offset;
            InterpolationMode = interpolationMode;
        }

        /// <inheritdoc/>
        public uint Identifier { get; }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public string Description { get; }

        /// <inheritdoc/>
        public string QuantityTag { get; }

        /// <inheritdoc/>
        public string UnitTag { get; }

        /// <inheritdoc/>
        public IEnumerable<ChannelFlags> Flags { get; }

        /// <inheritdoc/>
        public ulong Interval { get; }

        /// <inheritdoc/>
        public int MinimumRawValue { get; }

        /// <inheritdoc/>
        public int MaximumRawValue { get; }

        /// <inheritdoc/>
        public double MinimumConvertedValue { get; }

        /// <inheritdoc/>
        public double MaximumConvertedValue { get; }

        /// <inheritdoc/>
        public double Multiplier { get; }

        /// <inheritdoc/>
        public double Offset { get; }

        /// <inheritdoc/>
        public InterpolationMode InterpolationMode { get; }
    }
}
