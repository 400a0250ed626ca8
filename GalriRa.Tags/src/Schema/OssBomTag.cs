using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a OSS BOM.
    /// </summary>
    public readonly struct OssBomTag : IEquatable<OssBomTag>
    {
        /// <summary>
        /// Null only in default(OssBomTag). Constructed instances always hold a non-blank string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="OssBomTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The Oss Bom tag value.</param>
        public OssBomTag(string value)
        {
            // Null, empty and whitespace-only input are all rejected with the same message.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the oss bom tag.
        /// </summary>
        public string Value
        {
            // A default instance throws here. ToString gives a safe placeholder instead.
            get { return m_value ?? throw new InvalidOperationException("This OssBomTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "OssBomTag()" so diagnostics never throw.
            return m_value == null ? nameof(OssBomTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(OssBomTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is OssBomTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(OssBomTag left, OssBomTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(OssBomTag left, OssBomTag right) => !(left == right);
    }
}
