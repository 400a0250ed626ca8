/*
 * Read-only value holder that raises ValueChanged with typed change arguments.
 */
using System;

namespace Qualefen.Data
{
    public interface IReadOnlyNotifiableValue<T>
    {
        T Value { get; }
        event EventHandler<ValueChangedEventArgs<T>> ValueChanged;
    }
}
