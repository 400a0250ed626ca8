/*
 * Obsolete pairing of a Unit enum member with its Quantity.
 */
using System;

namespace Qualefen.Data
{
    [Obsolete("Use database tags instead.")]
    public interface IUnitWithQuantity
    {
        Unit Unit { get; }
        Quantity Quantity { get; }
    }
}
