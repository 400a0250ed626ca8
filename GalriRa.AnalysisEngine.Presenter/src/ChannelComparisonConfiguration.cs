/*
 * Immutable description of one channel comparison: a primary and a reference outing data span, a
 * channel tag with an aliased tag per span, and a unit. Its equality is built for use as a cache
 * key. The tag is compared ordinally, the unit by value, and both spans by reference, while the
 * aliased tags are ignored.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter
{
    public class ChannelComparisonConfiguration : IChannelComparisonConfiguration, IEquatable<IChannelComparisonConfiguration>, IEquatable<ChannelComparisonConfiguration>
    {
        public ChannelComparisonConfiguration(
            IOutingDataSpan primaryOutingDataSpan,
            IOutingDataSpan referenceOutingDataSpan,
            string tag,
            string primaryAliasedTag,
            string referenceAliasedTag,
            UnitTag unitTag)
        {
            // Both spans must be non-null and all three tags non-null and not whitespace, so
            // Equals and GetHashCode never meet a null member.
            PrimaryOutingDataSpan = primaryOutingDataSpan ?? throw new ArgumentNullException(nameof(primaryOutingDataSpan));
            ReferenceOutingDataSpan = referenceOutingDataSpan ?? throw new ArgumentNullException(nameof(referenceOutingDataSpan));
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            PrimaryAliasedTag = primaryAliasedTag.ThrowIfNullOrWhiteSpace(nameof(primaryAliasedTag));
            ReferenceAliasedTag = referenceAliasedTag.ThrowIfNullOrWhiteSpace(nameof(referenceAliasedTag));
            UnitTag = unitTag;
        }

        #region IChannelComparisonConfiguration Members
        public IOutingDataSpan PrimaryOutingDataSpan { get; }
        public IOutingDataSpan ReferenceOutingDataSpan { get; }
        public string Tag { get; }
        public string PrimaryAliasedTag { get; }
        public string ReferenceAliasedTag { get; }
        public UnitTag UnitTag { get; }
        #endregion

        #region IEquatable<IChannelComparisonConfiguration> Members
        /// <summary>
        /// Both typed overloads route to Equals(object), so every comparison path gives the same
        /// answer for the same pair.
        /// </summary>
        public bool Equals(IChannelComparisonConfiguration other) => Equals((object)other);
        #endregion

        #region IEquatable<ChannelComparisonConfiguration> Members
        public bool Equals(ChannelComparisonConfiguration other) => Equals((object)other);
        #endregion

        #region Object Overrides
        public override bool Equals(object obj)
        {
            // Any IChannelComparisonConfiguration can compare equal, not just this class. Two
            // configurations differing only in aliased tags are equal, while equal-looking but
            // distinct span objects are not.
            return obj is IChannelComparisonConfiguration other
                && Tag.Equals(other.Tag, StringComparison.Ordinal)
                && UnitTag == other.UnitTag
                && ReferenceEquals(PrimaryOutingDataSpan, other.PrimaryOutingDataSpan)
                && ReferenceEquals(ReferenceOutingDataSpan, other.ReferenceOutingDataSpan);
        }

        public override int GetHashCode()
        {
            // XOR of the members that Equals compares; swapping primary and reference spans yields
            // the same hash, though Equals tells them apart.
            return Tag.GetHashCode(StringComparison.Ordinal)
                ^ UnitTag.GetHashCode()
                ^ PrimaryOutingDataSpan.GetHashCode()
                ^ ReferenceOutingDataSpan.GetHashCode();
        }
        #endregion
    }
}
