using Qualefen.Extensions;
using System;

namespace Qualefen.Data
{
    /// <summary>
    /// An immutable implementation of <see cref="IRange"/>.
    /// </summary>
    public readonly struct Range : IRange, IEquatable<IRange>, IEquatable<Range>
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="Range"/> struct.
        /// </summary>
        /// <param name="minimum">The zero-scale value that defines the low end of the range.</param>
        /// <param name="maximum">The full-scale value that defines the high end of the range.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="minimum"/> is greater than <paramref name="maximum" />.</exception>
        public Range(double minimum, double maximum)
        {
            // A range where minimum equals maximum is allowed; it contains exactly one value. A
            // NaN bound passes this check, because every comparison with NaN is false.
            if (minimum > maximum)
            {
                throw new ArgumentOutOfRangeException(nameof(minimum), $"Must be less than or equal to {maximum}.");
            }

            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <inheritdoc />
        public double Minimum { get; }

        /// <inheritdoc />
        public double Maximum { get; }

        /// <inheritdoc />
        public bool IsWithinRange(double value) => value >= this.Minimum && value <= this.Maximum;

        /// <inheritdoc />
        public bool Equals(Range other) => Equals((object)other);

        /// <inheritdoc />
        public bool Equals(IRange other) => Equals((object)other);

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is IRange range && this.Minimum == range.Minimum && this.Maximum == range.Maximum;

        /// <inheritdoc />
        public override int GetHashCode() => this.Minimum.GetHashCode() ^ this.Maximum.GetHashCode();

        /// <inheritdoc />
        public static bool operator ==(Range left, Range right) => left.Equals(right);

        /// <inheritdoc />
        public static bool operator !=(Range left, Range right) => !(left == right);
    }
}
