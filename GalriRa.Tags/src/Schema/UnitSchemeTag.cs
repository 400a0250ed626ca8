using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a unit scheme.
    /// </summary>
    public readonly struct UnitSchemeTag : IEquatable<UnitSchemeTag>
    {
        /// <summary>
        /// Null only in default(UnitSchemeTag). Constructed instances always hold a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="UnitSchemeTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The unit scheme tag value.</param>
        public UnitSchemeTag(string value)
        {
            // Null, empty and whitespace-only input all throw with the same message.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the unit scheme tag.
        /// </summary>
        public string Value
        {
            // A default instance throws on Value. Use ToString to render it without an exception.
            get { return m_value ?? throw new InvalidOperationException("This UnitSchemeTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "UnitSchemeTag()" so diagnostics never throw.
            return m_value == null ? nameof(UnitSchemeTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(UnitSchemeTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is UnitSchemeTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(UnitSchemeTag left, UnitSchemeTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(UnitSchemeTag left, UnitSchemeTag right) => !(left == right);
    }
}
