using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of an outing source.
    /// </summary>
    public readonly struct OutingSourceTag : IEquatable<OutingSourceTag>
    {
        /// <summary>
        /// Null only in default(OutingSourceTag). Constructed instances always hold a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="OutingSourceTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The source tag value.</param>
        public OutingSourceTag(string value)
        {
            // Whitespace-only input throws, so a blank value can never become a source tag.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the source tag.
        /// </summary>
        public string Value
        {
            // A default instance throws on Value. Use ToString to render it without an exception.
            get { return m_value ?? throw new InvalidOperationException("This OutingSourceTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "OutingSourceTag()" instead of throwing or printing
            // blank.
            return m_value == null ? nameof(OutingSourceTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(OutingSourceTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is OutingSourceTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(OutingSourceTag left, OutingSourceTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(OutingSourceTag left, OutingSourceTag right) => !(left == right);
    }
}
