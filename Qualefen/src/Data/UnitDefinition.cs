using GalriRa.Tags.Schema;
using System;

namespace Qualefen.Data
{
    /// <summary>
    /// A <see cref="IUnitDefinition"/> implementation.
    /// </summary>
    public class UnitDefinition : IUnitDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDefinition"/> class.
        /// </summary>
        /// <param name="unitTag">The <see cref="UnitTag"/> this definition is for.</param>
        /// <param name="siGain">The amount to multiply the SI user value by to get the storage value.</param>
        /// <param name="siOffset">The amount to offset the SI user value by to get the storage value.</param>
        /// <exception cref="ArgumentException"><paramref name="unitTag"/>, <paramref name="siGain"/>, or <paramref name="siOffset"/> are invalid.</exception>
        public UnitDefinition(UnitTag unitTag, double siGain = 1.0, double siOffset = 0.0)
        {
            // A default tag is rejected because the quantity tag is derived from it.
            if (unitTag == default)
            {
                throw new ArgumentException("Must be non-default.", nameof(unitTag));
            }

            // A zero gain cannot be inverted back to the SI value, and NaN or infinity would
            // spread through every conversion.
            if (double.IsNaN(siGain) || double.IsInfinity(siGain) || siGain == 0.0)
            {
                throw new ArgumentException("Must be a non-zero number.", nameof(siGain));
            }

            // Any finite offset is allowed, including negative values.
            if (double.IsNaN(siOffset) || double.IsInfinity(siOffset))
            {
                throw new ArgumentException("Must be a number.", nameof(siOffset));
            }

            this.UnitTag = unitTag;
            this.QuantityTag = new QuantityTag(unitTag);
            this.SiGain = siGain;
            this.SiOffset = siOffset;
            // Exact comparison: only a gain of exactly 1.0 and an offset of exactly 0.0 mark a
            // coherent SI unit, so a gain of 1.0000001 does not.
            this.IsSi = siGain == 1.0 && siOffset == 0.0;
        }

        /// <inheritdoc/>
        public UnitTag UnitTag { get; }

        /// <inheritdoc/>
        public QuantityTag QuantityTag { get; }

        /// <inheritdoc/>
        public double SiGain { get; }

        /// <inheritdoc/>
        public double SiOffset { get; }

        /// <inheritdoc/>
        public bool IsSi { get; }

        /// <inheritdoc/>
        public bool Matches(IUnitDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Comparison is tolerant rather than exact, so small rounding differences between
            // duplicate definitions do not count as a conflict.
            return Math.IsClose(this.SiGain, other.SiGain) && Math.IsClose(this.SiOffset, other.SiOffset);
        }
    }
}
