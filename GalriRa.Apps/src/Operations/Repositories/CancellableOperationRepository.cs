/*
 * Operation cache that can cancel everything it holds. CancelAllAndClear runs inside
 * PerformConcurrently, cancels each cached operation that is still alive, and then empties the
 * cache.
 */
using System.Collections.Generic;

namespace GalriRa.Apps.Operations.Repositories
{
    public abstract class CancellableOperationRepository<TKey, TState, TOperation>
        : OperationRepositoryBase<TKey, TState, TOperation>, ICancellableOperationRepository<TKey, TState, TOperation>
        where TState : System.Enum
        where TOperation : class, ICancellableOperation<TKey, TState>
    {
        #region Construction

        /// <summary>
        /// Keys compare with the default equality comparer unless one is supplied.
        /// </summary>
        protected CancellableOperationRepository()
            : base(EqualityComparer<TKey>.Default) {}

        protected CancellableOperationRepository(IEqualityComparer<TKey> equalityComparer)
            : base(equalityComparer)
        {}

        #endregion

        #region Methods

        public void CancelAllAndClear()
        {
            PerformConcurrently(
                cache =>
                {
                    foreach (var reference in cache.Values)
                    {
                        // Entries are weak references; operations already collected are skipped
                        // here but still removed by Clear below.
                        if (reference.TryGetTarget(out var operation))
                        {
                            operation.Cancel();
                        }
                    }

                    // Cleared after the loop so that every entry has been visited for cancellation
                    // first.
                    cache.Clear();
                });
        }

        #endregion
    }
}
