/*
 * Core operation contracts: an operation keyed by TKey whose enum state is published through
 * StateChanged, along with cancellable and progress-reporting variants, a deletion state enum, and
 * the delete operation built on them.
 */
using System;
using System.Threading.Tasks;
using Qualefen;
using Qualefen.Data;
using Qualefen.Services;

namespace GalriRa.Apps.Operations
{
    public enum DeletionState
    {
        Undetermined,
        InProgress,
        Completed,
        AlreadyDeleted,
        Error,
    }

    public interface ICancellableOperation
    {
        void Cancel();       
    }

    public interface IDeleteDocumentOperation<TDocument, TInternalDocument> : IOperation<TDocument, DeletionState> where TDocument : class, GalriRa.Persistence.Sync.ISyncable where TInternalDocument : class, GalriRa.Persistence.InternalDocuments.ICloudInternalDocument
    {
        Task DeleteAsync();        
    }

    public interface ILocalAttachmentsDeleter
    {
        void DeleteAttachments(GalriRa.Persistence.Sync.ISyncable document);
    }

    /// <summary>
    /// The Enum constraint lets any enum serve as the state type, as DeletionState does for
    /// deletions.
    /// </summary>
    public interface IOperation<TKey, TState> where TState : Enum
    {
        TKey Key { get; }

        TState State { get; }

        event EventHandler<ValueChangedEventArgs<TState>> StateChanged;
    }

    public interface IProgressOperation
    {
        IReadOnlyNotifiableValue<double> ProgressPercentage { get; }
        
        IReadOnlyNotifiableValue<string> ProgressDescription { get; }
        
        Qualefen.Threading.ICancellationTokenSource CancellationTokenSource { get; }

        void Cancel();
    }

    public interface IProgressOperation<T> : IProgressOperation
    {
        /// <summary>
        /// IProgress here names the interface declared below in this namespace, which takes
        /// precedence over System.IProgress&lt;T&gt; during name lookup.
        /// </summary>
        IProgress<T> Progress { get; }
    }

    public interface ICancellableOperation<TKey, TState> : IOperation<TKey, TState>, ICancellableOperation where TState : Enum
    {
    }

    public interface IIndeterminateProgressOperation : IProgressOperation<string>
    {
    }

    /// <summary>
    /// Receives progress reports of type T.
    /// </summary>
    public interface IProgress<in T>
    {
        /// <summary>
        /// Because T is declared in, an IProgress&lt;object&gt; can be used wherever an
        /// IProgress&lt;string&gt; is expected.
        /// </summary>
        void Report(T value);
    }
}
