/*
 * Operation repository whose keys must be syncable documents and whose operations must be
 * reference types, with GetOrAdd by document.
 */
using System;
using GalriRa.Persistence.Sync;

namespace GalriRa.Apps.Operations.Repositories
{
    public interface IDocumentOperationRepository<TKey, TState, TOperation> : IOperationRepository<TKey> where TKey : class, ISyncable where TState : Enum where TOperation : class, IOperation<TKey, TState>
    {
        TOperation GetOrAdd(TKey key);
    }
}
