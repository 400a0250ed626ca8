using System;
using GalriRa.Tags.Schema;

namespace Qualefen.Data
{
    /// <summary>
    /// A unit of a quantity together with its linear conversion to SI: si = value * SiGain +
    /// SiOffset.
    /// </summary>
    public interface IUnitDefinition
    {
        /// <summary>
        /// Tag that identifies this unit.
        /// </summary>
        UnitTag UnitTag { get; }

        /// <summary>
        /// Quantity this unit measures; conversion is only meaningful between units of the same
        /// quantity.
        /// </summary>
        QuantityTag QuantityTag { get; }

        /// <summary>
        ///     Multiplier to convert this unit to the equivalent SI unit
        /// </summary>
        double SiGain { get; }

        /// <summary>
        ///     Offset to apply to this unit after all multiplications to convert it to the equivalent SI unit
        /// </summary>
        double SiOffset { get; }

        /// <summary>
        ///     Return true if this unit is the SI unit for its quantity.
        /// </summary>
        bool IsSi { get; }

        /// <summary>
        ///     Determine if this unit definition is the same or relating to the same underlying format. This is used to identify
        ///     the situation where there may be more than one unit definition for the same actual unit, or for only version
        ///     changes.
        /// </summary>
        /// <returns>Comparison result</returns>
        bool Matches(IUnitDefinition other);
    }
}
