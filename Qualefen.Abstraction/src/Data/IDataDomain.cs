using System;
using GalriRa.Tags.Schema;

namespace Qualefen.Data
{
    /// <summary>
    /// A data domain such as running time or distance, with cursor, range and sub-range values that
    /// raise change notifications.
    /// </summary>
    public interface IDataDomain<TValue, TRange> : IDomainValueProvider<TValue>
    {
        /// <summary>
        ///     True if the data domain is valid - false if no data has ever been read.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        ///     Raised when the IsValid property has changed
        /// </summary>
        event EventHandler<bool> IsValidChanged;

        /// <summary>
        ///     Get a value representing how this relates to the SI system - if it is an SI value then regardless of what text
        ///     needs to be displayed, we can still reference the measurement to other SI units.
        /// </summary>
        UnitTag UnitTag { get; }

        /// <summary>
        ///     Get the current cursor position.
        /// </summary>
        INotifiableValue<TValue> Cursor { get; }

        /// <summary>
        ///     Get the range of the selected cursor
        /// </summary>
        INotifiableValue<TRange> Range { get; }

        /// <summary>
        ///     Get the range of the selected sub-range
        /// </summary>
        INotifiableValue<TRange> SubRange { get; }
    }
}
