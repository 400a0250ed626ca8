/*
 * Base repository contracts for operations keyed by TKey: removing and clearing need no state
 * type, and the generic variant adds GetOrAdd.
 */
using System;
using GalriRa.Apps.Operations;

namespace GalriRa.Apps.Operations.Repositories
{
    public interface IOperationRepository<TKey>
    {
        void Remove(TKey key);

        void Clear();
    }

    public interface IOperationRepository<TKey, TState, TOperation> : IOperationRepository<TKey> where TState : Enum where TOperation : IOperation<TKey, TState>
    {
        TOperation GetOrAdd(TKey key);
    }
}
