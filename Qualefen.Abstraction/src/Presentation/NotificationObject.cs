using Qualefen.Extensions;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

#nullable enable

namespace Qualefen.Presentation
{
    /// <summary>
    /// Represents a base class for objects used in WPF and must be used with the MVVM pattern.
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Notify property changed action, customizable.
        /// </summary>
        private readonly Action<PropertyChangedEventArgs> m_notifyPropertyChanged;

        /// <summary>
        /// Dispatcher reference.
        /// </summary>
        private readonly Lazy<IDispatcher>? m_dispatcher;

        /// <summary>
        /// Initializes an instance of the <see cref="NotificationObject"/> class.
        /// </summary>
        protected NotificationObject()
        {
            // Without a dispatcher, events fire synchronously on whichever thread sets the
            // property.
            m_notifyPropertyChanged = DefaultNotifyPropertyChanged;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="NotificationObject"/> class.
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        protected NotificationObject(Lazy<IDispatcher> dispatcher)
        {
            m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
            // With a dispatcher, every change notice is marshalled through it, so handlers run on
            // the dispatcher's thread.
            m_notifyPropertyChanged = NotifyPropertyChangedViaDispatcher;
        }

        /// <inheritdoc/>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Sets the specified <paramref name="newValue"/> to the <paramref name="baseVariable"/>
        /// and invokes <see cref="NotifyPropertyChanged(string?)" /> with the specified <paramref name="propertyName" />.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the base variable. Can be a value type or a reference type.
        /// </typeparam>
        /// <param name="baseVariable">
        /// The base variable to refer.
        /// </param>
        /// <param name="newValue">
        /// The new value to be set to the <paramref name="baseVariable"/>.
        /// </param>
        /// <param name="propertyName">
        /// The name of the property.
        /// If not provided, it will be resolved automatically using the CallerMemberNameAttribute.
        /// </param>
        /// <returns>
        /// True if the new value is different from the old value,
        /// otherwise false.
        /// </returns>
        protected bool SetProperty<T>(ref T baseVariable, T newValue, [CallerMemberName] string propertyName = "")
        {
            bool isDifferent = false;

            // Uses the type's default equality, so setting an equal value raises no event and
            // returns false; for reference types without overridden Equals this compares identity.
            if (!EqualityComparer<T>.Default.Equals(baseVariable, newValue))
            {
                isDifferent = true;
                baseVariable = newValue;
                // The field is assigned before notifying so handlers read the new value.
                NotifyPropertyChanged(propertyName);
            }

            return isDifferent;
        }

        /// <summary>
        /// Invokes the property changed event handlers with
        /// the specified <paramref name="propertyName"/> as the event argument's property name.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property.
        /// If not provided, it will be resolved automatically using the CallerMemberNameAttribute.
        /// </param>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Validations
            propertyName.ThrowIfNullOrWhiteSpace(nameof(propertyName));

            // An empty or whitespace name throws above rather than raising a notice that would
            // mean all properties changed.
            m_notifyPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notify property changed default call.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void DefaultNotifyPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Notify property changed concurrent call.
        /// </summary>
        /// <param name="eventArgs">Event args.</param>
        private void NotifyPropertyChangedViaDispatcher(PropertyChangedEventArgs eventArgs)
        {
            // The event handler is read inside the dispatched call, so subscribers present when it
            // runs are notified, not those present at the call site.
            m_dispatcher!.Value.Invoke(() => PropertyChanged?.Invoke(this, eventArgs));
        }
    }
}
