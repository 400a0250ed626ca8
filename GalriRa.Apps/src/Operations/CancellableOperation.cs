/*
 * Gives an operation a cancellation source that is replaced after each cancel. The constructor
 * creates the first source from the factory. Cancel signals the current source and then swaps in a
 * fresh one, so work a subclass starts afterwards gets an uncancelled token.
 */
using System;
using Qualefen.Threading;

namespace GalriRa.Apps.Operations
{
    public abstract class CancellableOperation<TKey, TState> : Operation<TKey, TState>, ICancellableOperation<TKey, TState>
        where TState : Enum
    {
        #region Fields

        private readonly ICancellationTokenSourceFactory m_cancellationTokenSourceFactory;

        #endregion

        #region Construction

        protected CancellableOperation(TKey key, TState initialState, ICancellationTokenSourceFactory cancellationTokenSourceFactory)
            : base(key, initialState)
        {
            m_cancellationTokenSourceFactory = cancellationTokenSourceFactory
                                               ?? throw new ArgumentNullException(nameof(cancellationTokenSourceFactory));
            CancellationTokenSource = cancellationTokenSourceFactory.Create();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only Cancel replaces this, so tokens taken before a cancel stay tied to the source that
        /// was cancelled.
        /// </summary>
        protected ICancellationTokenSource CancellationTokenSource { get; private set; }

        #endregion

        #region Methods

        public void Cancel()
        {
            if (!CancellationTokenSource.IsCancellationRequested)
            {
                CancellationTokenSource.Cancel();
                CancellationTokenSource = m_cancellationTokenSourceFactory.Create();
            }
        }

        #endregion
    }
}
