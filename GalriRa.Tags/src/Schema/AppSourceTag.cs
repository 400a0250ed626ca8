using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a app source.
    /// </summary>
    public readonly struct AppSourceTag : IEquatable<AppSourceTag>
    {
        /// <summary>
        /// Null only in default(AppSourceTag). The constructor never stores null, empty or
        /// whitespace.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="AppSourceTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The source tag value.</param>
        public AppSourceTag(string value)
        {
            // Whitespace-only strings are rejected as well, so any constructed tag has at least
            // one visible character.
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
            // Reading Value on a default instance throws instead of returning null. ToString is
            // the non-throwing way to show one.
            get { return m_value ?? throw new InvalidOperationException("This AppSourceTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance prints as "AppSourceTag()" so logging it never throws.
            return m_value == null ? nameof(AppSourceTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(AppSourceTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is AppSourceTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(AppSourceTag left, AppSourceTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(AppSourceTag left, AppSourceTag right) => !(left == right);
    }
}
