using System;

namespace GalriRa.Tags.Schema
{
    /// <summary>
    /// Defines a unique identifier of a vehicle powertrain type.
    /// </summary>
    public readonly struct VehiclePowertrainTypeTag : IEquatable<VehiclePowertrainTypeTag>
    {
        /// <summary>
        /// Null only in default(VehiclePowertrainTypeTag). Constructed instances always hold a
        /// non-blank string.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Create a new instance of the <see cref="VehiclePowertrainTypeTag"/> class using the specified value.
        /// </summary>
        /// <param name="value">The vehicle powertrain type tag value.</param>
        public VehiclePowertrainTypeTag(string value)
        {
            // Whitespace-only input throws, so a blank powertrain type can never be built.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the vehicle powertrain type tag.
        /// </summary>
        public string Value
        {
            // A default instance throws on Value. Use ToString when the instance might be default.
            get { return m_value ?? throw new InvalidOperationException("This VehiclePowertrainTypeTag is default."); }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A default instance renders as "VehiclePowertrainTypeTag()" so logging never throws.
            return m_value == null ? nameof(VehiclePowertrainTypeTag) + "()" : m_value;
        }

        /// <inheritdoc/>
        public bool Equals(VehiclePowertrainTypeTag other) => m_value == other.m_value;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is VehiclePowertrainTypeTag other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        /// <inheritdoc/>
        public static bool operator ==(VehiclePowertrainTypeTag left, VehiclePowertrainTypeTag right) => left.Equals(right);

        /// <inheritdoc/>
        public static bool operator !=(VehiclePowertrainTypeTag left, VehiclePowertrainTypeTag right) => !(left == right);
    }
}
