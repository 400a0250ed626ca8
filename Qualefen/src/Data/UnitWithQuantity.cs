/*
 * Immutable pairing of a unit with a quantity that, when built through the constructor, has been
 * checked against the units database service. Equality compares the two enum values against any
 * IUnitWithQuantity.
 */
using System;
using Qualefen.Services;

namespace Qualefen.Data
{
    [Obsolete("Use database tags instead.")]
    public readonly struct UnitWithQuantity : IUnitWithQuantity, IEquatable<UnitWithQuantity>
    {
        public UnitWithQuantity(Unit unit, Quantity quantity, IUnitsDatabaseService unitsDatabaseService)
        {
            if (unitsDatabaseService == null)
            {
                throw new ArgumentNullException(nameof(unitsDatabaseService));
            }

            // default(UnitWithQuantity) skips this constructor, so only constructed values are
            // known to have passed the check.
            if (!unitsDatabaseService.IsValidUnit(quantity, unit))
            {
                throw new NotSupportedException($"{quantity} does not support the unit '{(int)unit}'.");
            }

            Unit = unit;
            Quantity = quantity;
        }

        public Unit Unit { get; }

        public Quantity Quantity { get; }

        public bool Equals(IUnitWithQuantity other)
        {
            return Equals((object)other);
        }

        public bool Equals(UnitWithQuantity other)
        {
            // Casting to object boxes the struct and routes to Equals(object), so all the
            // overloads share one comparison.
            return Equals((object)other);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IUnitWithQuantity;

            return other != null && Unit == other.Unit && Quantity == other.Quantity;
        }

        public override int GetHashCode()
        {
            // The two hashes are XORed, so equal hash values cancel out: a unit and a quantity
            // whose underlying values are both 3 give 3 ^ 3 = 0.
            return Unit.GetHashCode() ^ Quantity.GetHashCode();
        }

        public static bool operator ==(UnitWithQuantity left, UnitWithQuantity right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(UnitWithQuantity left, UnitWithQuantity right)
        {
            return !(left == right);
        }
    }
}
