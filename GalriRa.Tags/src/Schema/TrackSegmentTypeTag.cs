using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a track segment.
    /// </summary>
    public readonly struct TrackSegmentTypeTag : IEquatable<TrackSegmentTypeTag>
    {
        /// <summary>
        /// Null only in default(TrackSegmentTypeTag). Constructed instances always hold a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="TrackSegmentTypeTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The track tag value.</param>
        public TrackSegmentTypeTag(string value)
        {
            // Whitespace-only input throws, so a blank segment tag can never be built.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the track tag.
        /// </summary>
        public string Value
        {
            // A default instance throws on Value. Use ToString to show it without an exception.
            get { return m_value ?? throw new InvalidOperationException("This TrackSegmentTypeTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "TrackSegmentTypeTag()" instead of a blank string.
            return m_value == null ? nameof(TrackSegmentTypeTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(TrackSegmentTypeTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is TrackSegmentTypeTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(TrackSegmentTypeTag left, TrackSegmentTypeTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(TrackSegmentTypeTag left, TrackSegmentTypeTag right) => !(left == right);
    }
}
