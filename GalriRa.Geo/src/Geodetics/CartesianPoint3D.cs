using System;
using Qualefen.Extensions;

namespace GalriRa.Geo.Geodetics
{
    /// <summary>
    /// Immutable representation of a 3D cartesian point.
    /// </summary>
    /// <seealso cref="GalriRa.Geo.Geodetics.ICartesianPoint3D" />
    /// <seealso cref="System.IEquatable{GalriRa.Geo.Geodetics.ICartesianPoint3D}" />
    /// <seealso cref="System.IEquatable{GalriRa.Geo.Geodetics.CartesianPoint3D}" />
    public readonly struct CartesianPoint3D : ICartesianPoint3D, IEquatable<ICartesianPoint3D>, IEquatable<CartesianPoint3D>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CartesianPoint3D"/> struct.
        /// </summary>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        /// <param name="z">The z-coordinate.</param>
        public CartesianPoint3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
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
        /// Gets the z-coordinate.
        /// </summary>
        public double Z { get; }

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
            return obj is ICartesianPoint3D other && X == other.X && Y == other.Y && Z == other.Z;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(ICartesianPoint3D other)
        {
            // Boxes other and uses the object overload, so any ICartesianPoint3D with equal X, Y
            // and Z matches; null gives false.
            return Equals((object) other);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(CartesianPoint3D other)
        {
            return Equals((object) other);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // XOR makes any permutation of the same three coordinates share a hash.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(CartesianPoint3D left, CartesianPoint3D right)
        {
            // The comparison is exact on all three coordinates.
            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(CartesianPoint3D left, CartesianPoint3D right)
        {
            return !(left == right);
        }
    }
}
