using System;
using Qualefen.Extensions;

namespace GalriRa.Geo.Geodetics
{
    /// <summary>
    /// Immutable representation of a 2D cartesian point.
    /// </summary>
    /// <seealso cref="GalriRa.Geo.Geodetics.ICartesianPoint2D" />
    /// <seealso cref="System.IEquatable{GalriRa.Geo.Geodetics.ICartesianPoint2D}" />
    /// <seealso cref="System.IEquatable{GalriRa.Geo.Geodetics.CartesianPoint2D}" />
    public readonly struct CartesianPoint2D : ICartesianPoint2D, IEquatable<ICartesianPoint2D>, IEquatable<CartesianPoint2D>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CartesianPoint2D"/> struct.
        /// </summary>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        public CartesianPoint2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets the x-coordinate.
        /// </summary>
        public double X { get; }

        /// <summary>
        /// Gets the y-coordinate.
        /// </summary>
        public double Y { get; }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            return obj is ICartesianPoint2D other && X == other.X && Y == other.Y;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(ICartesianPoint2D other)
        {
            // Boxes other and uses the object overload, so any ICartesianPoint2D with equal X and
            // Y matches, whatever its type.
            return Equals((object) other);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(CartesianPoint2D other)
        {
            // This boxes the struct on every comparison.
            return Equals((object) other);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // XOR gives a point and its mirror the same hash, for example (1, 2) and (2, 1), and
            // (a, a) always hashes to 0.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(CartesianPoint2D left, CartesianPoint2D right)
        {
            // Coordinates are compared exactly, so two points differing only by rounding are not
            // equal.
            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(CartesianPoint2D left, CartesianPoint2D right)
        {
            return !(left == right);
        }
    }
}
