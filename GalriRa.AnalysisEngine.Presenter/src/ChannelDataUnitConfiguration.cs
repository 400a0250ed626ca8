using System;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter
{
    using Tags.Schema;

    /// <summary>
    /// Defines a channel with specific data at a specified unit.
    /// </summary>
    public readonly struct ChannelDataUnitConfiguration : IChannelDataUnitConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelDataUnitConfiguration" /> structure.
        /// </summary>
        /// <param name="tag">The channel to display data from. </param>
        /// <param name="aliasedTag">The name to assign the channel to distinguish it from its original tag name.</param>
        /// <param name="unitTag">The unit of measurement to apply to the channel.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="tag" /> is <see langword="null" />.
        /// <br /> - or - <br />
        /// <paramref name="aliasedTag" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="tag" /> is empty.
        /// <br /> - or - <br />
        /// <paramref name="tag" /> consists only of white-space characters.
        /// <br /> - or - <br />
        /// <paramref name="aliasedTag" /> is empty.
        /// <br /> - or - <br />
        /// <paramref name="aliasedTag" /> consists only of white-space characters.
        /// </exception>
        public ChannelDataUnitConfiguration(string tag, string aliasedTag, UnitTag unitTag)
        {
            // Both names are validated before any property is set, so a configuration with a null,
            // empty or blank Tag or AliasedTag can never exist.
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            AliasedTag = aliasedTag.ThrowIfNullOrWhiteSpace(nameof(aliasedTag));
            UnitTag = unitTag;
        }

        /// <inheritdoc cref="IChannelDataUnitConfiguration.Tag"/>
        public string Tag { get; }

        /// <inheritdoc cref="IChannelDataUnitConfiguration.AliasedTag"/>
        public string AliasedTag { get; }

        /// <inheritdoc cref="IChannelDataUnitConfiguration.UnitTag"/>
        public UnitTag UnitTag { get; }

        /// <inheritdoc cref="IChannelDataUnitConfiguration.Equals(IChannelDataUnitConfiguration)"/>
        public bool Equals(IChannelDataUnitConfiguration other) => Equals((object) other);

        /// <summary>
        /// Determines whether the specified <see cref="ChannelDataUnitConfiguration" /> is equal to the
        /// current <see cref="ChannelDataUnitConfiguration" />.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object  is equal to the current object;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(ChannelDataUnitConfiguration other) => Equals((object) other);

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Equality compares Tag, AliasedTag and UnitTag, so two configurations that differ only
            // in AliasedTag get their own cached requesters. The tags use the default ordinal
            // string comparison here, which matches the ordinal hash below.
            return obj is IChannelDataUnitConfiguration other
                && Tag.Equals(other.Tag) && AliasedTag.Equals(other.AliasedTag) && UnitTag == other.UnitTag;
        }

        /// <inheritdoc />
        public override int GetHashCode() => Tag.GetHashCode(StringComparison.Ordinal) ^ UnitTag.GetHashCode();

        /// <summary>
        /// Determines whether the specified <see cref="ChannelDataUnitConfiguration" /> is equal to another
        /// specified <see cref="ChannelDataUnitConfiguration" />.
        /// </summary>
        /// <param name="left">The first configuration to compare.</param>
        /// <param name="right">The second configuration to compare.</param>
        /// <returns>
        /// <see langword="true" /> if both configurations are equal; otherwise, <see langword="false" />.
        /// </returns>
        public static bool operator ==(ChannelDataUnitConfiguration left, ChannelDataUnitConfiguration right)
        {
            // Boxes both structs and routes through Equals(object), so the operators, the typed
            // Equals and the interface Equals all apply the same Tag, AliasedTag and UnitTag rule.
            return left.Equals(right);
        }

        /// <summary>
        /// Determines whether the specified <see cref="ChannelDataUnitConfiguration" /> is not equal to
        /// another  specified <see cref="ChannelDataUnitConfiguration" />.
        /// </summary>
        /// <param name="left">The first <see cref="ChannelDataUnitConfiguration" /> to compare.</param>
        /// <param name="right">The second <see cref="ChannelDataUnitConfiguration" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if both configurations are not equal; otherwise, <see langword="false" />.
        /// </returns>
        public static bool operator !=(ChannelDataUnitConfiguration left, ChannelDataUnitConfiguration right)
        {
            return !(left == right);
        }
    }
}
