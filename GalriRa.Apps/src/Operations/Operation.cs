/*
 * Base for operations identified by a fixed key whose progress is an enum state. The State setter,
 * open only to subclasses, raises StateChanged with the old and new values, and only when the
 * value differs.
 */
using System;
using Qualefen;

namespace GalriRa.Apps.Operations
{
    public abstract class Operation<TKey, TState> : IOperation<TKey, TState> where TState : Enum
    {
        #region Fields

        private TState m_state;

        #endregion

        #region Construction

        protected Operation(TKey key, TState initialState)
        {
            Key = key;
            m_state = initialState;
        }

        #endregion

        #region Properties

        public TKey Key { get; }

        public TState State
        {
            get => m_state;
            protected set
            {
                // The old value is captured first so the event can report it after m_state
                // changes; setting InProgress over InProgress raises nothing.
                TState currentState = m_state;
                // ReSharper disable once HeapView.BoxingAllocation
                if (currentState.CompareTo(value) != 0)
                {
                    m_state = value;
                    // Raised synchronously inside the setter, on whichever thread sets State.
                    StateChanged?.Invoke(this, new ValueChangedEventArgs<TState>(currentState, value));
                }
            }
        }

        #endregion

        #region Events

        public event EventHandler<ValueChangedEventArgs<TState>> StateChanged;

        #endregion
    }
}
