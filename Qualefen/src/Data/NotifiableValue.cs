using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>
    /// Provides a concrete implementation of <see cref="INotifiableValue{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of value.</typeparam>
    public class NotifiableValue<T> : INotifiableValue<T>
    {
        private T m_value;

        /// <summary>
        /// Initialises a new instance of the <see cref="NotifiableValue{T}"/> class.
        /// </summary>
        public NotifiableValue()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="NotifiableValue{T}"/> class with an initial value.
        /// </summary>
        /// <param name="initialValue">The initial value.</param>
        public NotifiableValue(T initialValue)
        {
            m_value = initialValue;
        }

        /// <inheritdoc />
        public T Value
        {
            get => m_value;
            set
            {
                // Setting an equal value raises no event. The old value is captured before
                // assignment so that the event carries both the old and new values.
                if (!EqualityComparer<T>.Default.Equals(m_value, value))
                {
                    var beforeValue = m_value;
                    m_value = value;
                    this.ValueChanged?.Invoke(this, new ValueChangedEventArgs<T>(beforeValue, value));
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler<ValueChangedEventArgs<T>> ValueChanged;

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Only NotifiableValue instances can compare equal through this override. Any other
            // object becomes null and returns false.
            return this.Equals(obj as NotifiableValue<T>);
        }

        /// <inheritdoc />
        public bool Equals(INotifiableValue<T> other)
        {
            if (other == null)
            {
                return false;
            }
            else
            {
                var thisValue = this.Value;
                var otherValue = other.Value;

                // Equality and the hash code depend on the current Value. An instance used as a
                // dictionary key can therefore become unreachable after its value changes.
                return thisValue is null ? otherValue is null : thisValue.Equals(otherValue);
            }
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var thisValue = this.Value;

            return thisValue is null ? 0 : thisValue.GetHashCode();
        }
    }
}
