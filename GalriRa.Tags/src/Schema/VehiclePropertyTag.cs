using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a vehicle property.
    /// </summary>
    public readonly struct VehiclePropertyTag : IEquatable<VehiclePropertyTag>
    {
        /// <summary>
        /// Null only in default(VehiclePropertyTag). Constructed instances always hold a non-blank
        /// string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="VehiclePropertyTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The vehicle property tag value.</param>
        public VehiclePropertyTag(string value)
        {
            // Whitespace-only input throws, so a blank property key can never be built.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the vehicle property tag.
        /// </summary>
        public string Value
        {
            // A default instance throws here instead of returning null. Use ToString to display
            // it.
            get { return m_value ?? throw new InvalidOperationException("This VehiclePropertyTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "VehiclePropertyTag()" instead of a blank string.
            return m_value == null ? nameof(VehiclePropertyTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(VehiclePropertyTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is VehiclePropertyTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(VehiclePropertyTag left, VehiclePropertyTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(VehiclePropertyTag left, VehiclePropertyTag right) => !(left == right);
    }
}
