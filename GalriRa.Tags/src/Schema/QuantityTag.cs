using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a quantity.
    /// </summary>
    public readonly struct QuantityTag : IEquatable<QuantityTag>
    {
        /// <summary>
        /// The value is a prefix of this string of length m_valueLength, so a quantity taken from a
        /// unit tag shares the unit's string without copying it.
        /// </summary>
        private readonly string m_valueBase;
        private readonly int m_valueLength;
        /// <summary>
        /// Computed once at construction and also used as the first, cheap check in Equals.
        /// </summary>
        private readonly int m_valueHash;

        /// <summary>
        /// Create a new instance of the <see cref="QuantityTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The quantity tag value.</param>
        public QuantityTag(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_valueBase = value;
            m_valueLength = value.Length;
            // The same hash routine is used by both constructors, so a tag built from "a.b" equals
            // one built from unit "a.b.c".
            m_valueHash = CreateHashCode(m_valueBase, m_valueLength);
        }

        /// <summary>
        /// Create a new instance of the <see cref="QuantityTag"/> class using the specified unit tag.
        /// </summary>
        /// <param name="unitTag">The unit tag to get the quantity from. The unit must be organized as a subtag of the quantity.</param>
        public QuantityTag(UnitTag unitTag)
        {
            string value = unitTag.Value;
            // For "speed.kph" the last '.' is at index 5, giving quantity "speed".
            int lastSeperatorIndex = value.LastIndexOf('.');

            // An index of -1 means there is no separator, and 0 means an empty quantity; both
            // throw. A default unitTag already throws in its Value getter.
            if (lastSeperatorIndex < 1)
            {
                throw new ArgumentException("Must start with a quantity tag.", nameof(unitTag));
            }

            m_valueBase = value;
            // Only the part before the last '.' counts, so "a.b.c" yields "a.b".
            m_valueLength = lastSeperatorIndex;
            m_valueHash = CreateHashCode(m_valueBase, m_valueLength);
        }

        /// <summary>
        /// Gets the string representation of the quantity tag.
        /// </summary>
        public string Value
        {
            get
            {
                if (m_valueBase == null)
                {
                    throw new InvalidOperationException("This QuantityTag is default.");
                }

                // Substring allocates a new string on every call, even when the length covers the
                // whole base.
                return m_valueBase.Substring(0, m_valueLength);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            if (m_valueBase == null)
            {
                return nameof(QuantityTag) + "()";
            }

            return m_valueBase.Substring(0, m_valueLength);
        }

        /// <inheritdoc/>
        public bool Equals(QuantityTag other)
            => m_valueHash == other.m_valueHash
            && m_valueLength == other.m_valueLength
            && (m_valueLength == 0
                || String.CompareOrdinal(m_valueBase, 0, other.m_valueBase, 0, m_valueLength) == 0);

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is QuantityTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_valueHash;

        /// <inheritdoc/>
        public static bool operator ==(QuantityTag left, QuantityTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(QuantityTag left, QuantityTag right) => !(left == right);

        /// <summary>
        /// The hash starts at 5381 and multiplies by 33 through the shift-add, then XORs in each
        /// character. Only the prefix is hashed, so it must match the range Equals compares.
        /// </summary>
        private static int CreateHashCode(string valueBase, int valueLength)
        {
            uint hash = 5381;

            for (int i = 0, maxi = valueLength; i < maxi; ++i)
            {
                hash = ((hash << 5) + hash) ^ valueBase[i];
            }

            // The unsigned result can go above int.MaxValue, so the cast wraps it into a negative
            // number instead of throwing.
            return unchecked((int)hash);
        }
    }
}
