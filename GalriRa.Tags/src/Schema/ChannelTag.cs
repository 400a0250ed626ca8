using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a channel.
    /// </summary>
    public readonly struct ChannelTag : IEquatable<ChannelTag>
    {
        /// <summary>
        /// One shared empty set serves every tag built without aliases, so those tags allocate
        /// nothing extra.
        /// </summary>
        private static readonly HashSet<GalriRa.Tags.Schema.ChannelTag> s_emptyAliases = new HashSet<GalriRa.Tags.Schema.ChannelTag>();

        private readonly string m_value;
        /// <summary>
        /// Aliases play no part in Equals or GetHashCode. Two tags with the same value are equal
        /// even when their aliases differ.
        /// </summary>
        private readonly HashSet<GalriRa.Tags.Schema.ChannelTag> m_aliases;

        /// <summary>
        /// Create a new instance of the <see cref="ChannelTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The channel tag value.</param>
        /// <param name="aliases">The tag string values this value can be matched against. May be null. If non-null must not contain null, empty or whitespace values.</param>
        public ChannelTag(string value, params string[] aliases)
        {
            // Assigned first because a struct constructor must set every field before it returns,
            // including on the paths below.
            m_aliases = s_emptyAliases;

            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;

            if (aliases != null)
            {
                // Each alias goes through the same constructor, so a null, empty or whitespace
                // alias throws ArgumentException. Duplicate aliases collapse into one set entry.
                m_aliases = new HashSet<GalriRa.Tags.Schema.ChannelTag>(aliases.Select(a => new GalriRa.Tags.Schema.ChannelTag(a)));
            }
        }

        /// <summary>
        /// Gets the string representation of the channel tag.
        /// </summary>
        public string Value
        {
            get { return m_value ?? throw new InvalidOperationException("This ChannelTag is default."); }
        }

        /// <summary>
        /// Gets the collection of additional tags this value can be matched against.
        /// </summary>
        public IReadOnlyCollection<GalriRa.Tags.Schema.ChannelTag> Aliases
        {
            // On a default instance this is null, not the shared empty set.
            get { return m_aliases; }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return m_value == null ? nameof(ChannelTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(ChannelTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is ChannelTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(ChannelTag left, ChannelTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(ChannelTag left, ChannelTag right) => !(left == right);
    }
}
