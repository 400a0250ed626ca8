/*
 * Repository contracts for cancellable operations: the base, keyed only by TKey, removes one key
 * or cancels and clears everything, and the typed variant adds GetOrAdd.
 */
using System;

namespace GalriRa.Apps.Operations.Repositories
{
    public interface ICancellableOperationRepository<TKey>
    {
        void Remove(TKey key);
        
        void CancelAllAndClear();
    }

    public interface ICancellableOperationRepository<TKey, TState, TOperation> : ICancellableOperationRepository<TKey> where TState : Enum where TOperation : ICancellableOperation<TKey, TState>
    {
        TOperation GetOrAdd(TKey key);
    }
}
