/*
 * Identifies a track recording by an outing id plus a time range, with equality and hashing based
 * on both values.
 */
using Qualefen.Data;
using System;

namespace GalriRa.AnalysisEngine.Tracks
{
    public class OutingTrackRecord : IOutingTrackRecord, IEquatable<IOutingTrackRecord>, IEquatable<OutingTrackRecord>
    {
        private readonly Guid m_outingId;
        private readonly ITimeRange m_timeRange;

        public OutingTrackRecord(
            Guid outingId,
            ITimeRange timeRange)
        {
            m_outingId = outingId;
            // A null time range throws; any Guid, including Guid.Empty, is accepted.
            m_timeRange = timeRange ?? throw new ArgumentNullException(nameof(timeRange));
        }

        public override bool Equals(object? obj)
        {
            return obj is OutingTrackRecord other &&
                   other.m_outingId == m_outingId &&
                   other.m_timeRange.Equals(m_timeRange);
        }

        public bool Equals(OutingTrackRecord? other) => Equals((object?)other);

        /// <summary>
        /// True only when the other object is an OutingTrackRecord; other implementations of the
        /// interface always compare unequal.
        /// </summary>
        public bool Equals(IOutingTrackRecord? other) => Equals((object?)other);

        /// <summary>
        /// XOR of both hashes stays consistent with Equals as long as the time range's hash matches
        /// its own Equals.
        /// </summary>
        public override int GetHashCode() => m_outingId.GetHashCode() ^ m_timeRange.GetHashCode();
    }
}
