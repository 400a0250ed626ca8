/*
 * Declares the quantity and unit service that lists quantities and units, describes them and
 * converts values between them. It has two API sets: a tag-based one built on QuantityTag and
 * UnitTag, and an older set built on Quantity, Unit and IUnitWithQuantity that is marked obsolete
 * and hidden from editor completion. Conversions come in three shapes: plain doubles, one
 * measurement returned with a success flag, and vector measurements handled per channel against a
 * dictionary of channel data configurations keyed by name.
 */
using Qualefen.Data;
using GalriRa.Tags.Schema;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Qualefen.Services
{
    /// <summary>
    /// Members with Obsolete and EditorBrowsable Never still have to be implemented. Any use of
    /// them raises an obsolete warning that points callers to the tag members, and editors leave
    /// them out of completion lists.
    /// </summary>
    public interface IUnitsDatabaseService
    {
        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        IEnumerable<Quantity> Quantities { get; }

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        IEnumerable<Unit> GetUnits( Quantity quantity );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        string GetUnitDescription( IUnitWithQuantity unitWithQuantity );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        string GetUnitAbbreviation( IUnitWithQuantity unitWithQuantity );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        string GetUnitName( IUnitWithQuantity unitWithQuantity );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        Unit GetSIUnit( Quantity quantity );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        bool IsValidUnit( Quantity quantity, Unit unit );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        double Convert( double value, Quantity quantity, Unit convertFrom, Unit convertTo );

        /// <summary>
        /// The Try methods here return a tuple of a success flag and a result rather than using out
        /// parameters, so callers deconstruct the pair and check success before they trust the
        /// value.
        /// </summary>
        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        (bool success, IUnitWithQuantity unitWithQuantity) TryCloneWithUnit( IUnitWithQuantity unitWithQuantity, Unit unit );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        double GetGain( IUnitWithQuantity unitWithQuantity, Unit endUnit );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        double GetOffset( IUnitWithQuantity unitWithQuantity, Unit endUnit );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        double ConvertFromSI( double startValue, Quantity quantity, Unit endUnit );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        double Convert( double startValue, IUnitWithQuantity unitWithQuantity, Unit endUnit );

        double Convert( double value, UnitTag startUnitTag, UnitTag? endUnitTag );

        (bool success, IMeasurement measurement) TryConvert( IMeasurement measurement, UnitTag startUnitTag, UnitTag? endUnitTag );

        [Obsolete( "Use database tags instead." )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        (bool success, IMeasurement measurement) TryConvert( IMeasurement measurement,
                                                             IUnitWithQuantity unitWithQuantity, Unit endUnit );

        (IReadOnlyList<string> failedChannelInstanceNames, IMutableVectorMeasurement vectorMeasurement) TryConvert( IMutableVectorMeasurement mutableVectorMeasurement,
                                                                                                                    IReadOnlyDictionary<string, IChannelDataConfiguration> channelDataConfigurations );

        /// <summary>
        /// In this overload the channel configurations are keyed by string name, and success is
        /// reported per key in a dictionary next to the converted measurement. The mutable-vector
        /// overload above reports only the names that failed. This overload is hidden from
        /// completion without an obsolete warning.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        (IReadOnlyDictionary<string, bool> successes, IVectorMeasurement vectorMeasurement) TryConvert(
            IVectorMeasurement vectorMeasurement,
            IReadOnlyDictionary<string, IChannelDataConfiguration> channelDataConfigurations );

        (double gain, double offset) GetGainAndOffset( UnitTag startUnitTag, UnitTag? endUnitTag );

        /// <summary>
        /// These tag lookups sit beside the obsolete Quantities, GetUnits, GetSIUnit and
        /// IsValidUnit members. Note the spelling GetSiUnit here against GetSIUnit on the obsolete
        /// one.
        /// </summary>
        IEnumerable<QuantityTag> GetQuantities();
        IEnumerable<UnitTag> GetUnits( QuantityTag quantityTag );

        string GetQuantityDescription( QuantityTag quantityTag );

        string GetUnitDescription( UnitTag unitTag );

        string GetUnitAbbreviation( UnitTag unitTag );

        UnitTag GetSiUnit( QuantityTag quantityTag );

        /// <summary>
        /// The unit tag is nullable here, so callers may ask about a quantity with no unit given.
        /// </summary>
        bool IsValidUnit( QuantityTag quantityTag, UnitTag? unitTag );
    }
}
