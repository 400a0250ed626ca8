using System;

namespace Qualefen
{
    /// <summary>
    /// Represents the event arguments for the ValueChanged event.
    /// </summary>
    /// <typeparam name="T">The type of the old and new values.</typeparam>
    public class ValueChangedEventArgs<T>: EventArgs
    {
        /// <summary>
        /// Initializes an instance of the <see cref="ValueChangedEventArgs{T}"/> class.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            // Values are stored as given; nothing checks that they differ.
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        public T OldValue { get; }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        public T NewValue { get; }

        /// <summary>
        /// Deconstructs the event args into its parts.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public void Deconstruct(out T oldValue, out T newValue)
        {
            // Supports "var (oldValue, newValue) = args;" in handlers.
            oldValue = OldValue;
            newValue = NewValue;
        }
    }
}
