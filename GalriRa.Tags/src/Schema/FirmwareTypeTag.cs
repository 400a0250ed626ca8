using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a firmware type.
    /// </summary>
    public readonly struct FirmwareTypeTag : IEquatable<FirmwareTypeTag>
    {
        /// <summary>
        /// Null only in default(FirmwareTypeTag). Every constructed instance holds a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="FirmwareTypeTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The firmware type tag value.</param>
        public FirmwareTypeTag(string value)
        {
            // Whitespace-only input throws here, so "   " never becomes a tag.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the firmware type tag.
        /// </summary>
        public string Value
        {
            // A default instance throws on Value. Use ToString to display it without an exception.
            get { return m_value ?? throw new InvalidOperationException("This FirmwareTypeTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "FirmwareTypeTag()" instead of an empty string.
            return m_value == null ? nameof(FirmwareTypeTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(FirmwareTypeTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is FirmwareTypeTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(FirmwareTypeTag left, FirmwareTypeTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(FirmwareTypeTag left, FirmwareTypeTag right) => !(left == right);
    }
}
