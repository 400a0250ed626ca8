using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a unit.
    /// </summary>
    public readonly struct UnitTag : IEquatable<UnitTag>
    {
        /// <summary>
        /// Null only in default(UnitTag). QuantityTag expects the value to be dotted as
        /// quantity.unit.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="UnitTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The unit tag value.</param>
        public UnitTag(string value)
        {
            // Whitespace-only input throws. A dot is not required here; QuantityTag checks for it
            // instead.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the unit tag.
        /// </summary>
        public string Value
        {
            // A default instance throws here, which also makes new QuantityTag(default(UnitTag))
            // throw.
            get { return m_value ?? throw new InvalidOperationException("This UnitTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "UnitTag()" instead of throwing.
            return m_value == null ? nameof(UnitTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(UnitTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is UnitTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(UnitTag left, UnitTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(UnitTag left, UnitTag right) => !(left == right);
    }
}
