/*
 * Key pairing an outing with a tag. Two records are equal when their tags match ordinally
 * (case-sensitive) and their outing Ids match. Both typed Equals overloads defer to the object
 * override, so every comparison path agrees.
 */
using System;
using JetBrains.Annotations;
using Qualefen.Extensions;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories
{
    public class OutingChannelTagRecord : IOutingChannelTagRecord, IEquatable<IOutingChannelTagRecord>, IEquatable<OutingChannelTagRecord>
    {
        public OutingChannelTagRecord(IOuting outing, string tag)
        {
            Outing = outing ?? throw new ArgumentNullException(nameof(outing));
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
        }

        public IOuting Outing { get; }

        public string Tag { get; }

        public bool Equals(IOutingChannelTagRecord? other) => Equals((object?)other);

        public bool Equals(OutingChannelTagRecord? other) => Equals((object?)other);

        public override bool Equals(object? obj)
        {
            if (obj is IOutingChannelTagRecord other && Tag.Equals(other.Tag, StringComparison.Ordinal))
            {
                var outingId = Outing.Id;
                var otherOutingId = other.Outing?.Id;
                // A record whose Outing is null never equals this one.
                return (otherOutingId != null) && (outingId == otherOutingId);
            }

            return false;
        }

        /// <summary>
        /// Same outing Id and an ordinally equal tag give the same hash, so the hash agrees with
        /// Equals for dictionary use.
        /// </summary>
        public override int GetHashCode() => Outing.Id.GetHashCode() ^ Tag.GetHashCode(StringComparison.Ordinal);
    }
}
