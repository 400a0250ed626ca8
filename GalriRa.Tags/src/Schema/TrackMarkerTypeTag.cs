using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a track.
    /// </summary>
    public readonly struct TrackMarkerTypeTag : IEquatable<TrackMarkerTypeTag>
    {
        /// <summary>
        /// Null only in default(TrackMarkerTypeTag). Constructed instances always hold a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="TrackMarkerTypeTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The track tag value.</param>
        public TrackMarkerTypeTag(string value)
        {
            // Whitespace-only input throws, so a blank marker tag can never be built.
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
            // A default instance throws here instead of returning null. Use ToString to display
            // it.
            get { return m_value ?? throw new InvalidOperationException("This TrackMarkerTypeTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "TrackMarkerTypeTag()" so logging never throws.
            return m_value == null ? nameof(TrackMarkerTypeTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(TrackMarkerTypeTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is TrackMarkerTypeTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(TrackMarkerTypeTag left, TrackMarkerTypeTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(TrackMarkerTypeTag left, TrackMarkerTypeTag right) => !(left == right);
    }
}
