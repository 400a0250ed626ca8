using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a track type.
    /// </summary>
    public readonly struct TrackTypeTag : IEquatable<TrackTypeTag>
    {
        /// <summary>
        /// Null only in default(TrackTypeTag). Constructed instances always hold a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="TrackTypeTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The track tag value.</param>
        public TrackTypeTag(string value)
        {
            // Whitespace-only input throws, so a blank track type can never be built.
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
            // A default instance throws here. ToString gives a placeholder that does not throw.
            get { return m_value ?? throw new InvalidOperationException("This TrackTypeTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return m_value == null ? nameof(TrackTypeTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(TrackTypeTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is TrackTypeTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(TrackTypeTag left, TrackTypeTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(TrackTypeTag left, TrackTypeTag right) => !(left == right);
    }
}
