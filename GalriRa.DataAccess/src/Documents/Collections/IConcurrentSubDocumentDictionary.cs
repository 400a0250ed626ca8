using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents.Collections
{
    /// <summary>
    /// Defines the contract for a document collection designed to hold
    /// sub-documents. These collections ignore duplicate entries.
    /// </summary>
    /// <remarks>This interface is designed to be thread-safe.</remarks>
    /// <typeparam name="TKey">The type of key used to identify sub-documents within the collection.</typeparam>
    /// <typeparam name="TSubDocument">The type of sub-document held within the collection.</typeparam>
    public interface IConcurrentSubDocumentDictionary<TKey, TSubDocument> : IEnumerable<KeyValuePair<TKey, TSubDocument>>
        where TSubDocument : class
    {
        /// <summary>
        /// Attempts to add the given <paramref name="subDocument"/> to this collection.
        /// </summary>
        /// <param name="subDocument">The sub-document to be added.</param>
        /// <returns>True if the <paramref name="subDocument"/> was added successfully, otherwise false.</returns>
        bool TryAdd(TSubDocument subDocument);

        /// <summary>
        /// Attempts to add the given <paramref name="subDocument"/> to this collection.
        /// </summary>
        /// <param name="key">The key to add the sub-document under.</param>
        /// <param name="subDocument">The sub-document to be added.</param>
        /// <returns>True if the <paramref name="subDocument"/> was added successfully, otherwise false.</returns>
        bool TryAdd(TKey key, TSubDocument subDocument);

        /// <summary>
        /// Attempts to get the sub-document associated with the provided <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key of the sub-document to attempt to obtain.</param>
        /// <returns>True if the sub-document was obtained, otherwise false.</returns>
        (bool exists, TSubDocument subDocument) TryGet(TKey key);

        /// <summary>
        /// Attempts to remove the sub-document with the given <paramref name="key"/> from this collection.
        /// </summary>
        /// <param name="key">The key of the sub-document to be removed.</param>
        /// <returns>True if the sub-document was removed successfully, otherwise false.</returns>
        bool TryRemove(TKey key);

        /// <summary>
        /// Attempts to remove the given <paramref name="subDocument"/> from this collection.
        /// </summary>
        /// <param name="subDocument">The sub-document to be removed.</param>
        /// <returns>True if the <paramref name="subDocument"/> was removed successfully, otherwise false.</returns>
        bool TryRemove(TSubDocument subDocument);

        /// <summary>
        /// Obtains the collection of sub-documents within this collection.
        /// </summary>
        IEnumerable<TSubDocument> Values { get; }

        /// <summary>
        /// Obtains the collection of keys within this collection.
        /// </summary>
        IEnumerable<TKey> Keys { get; }
    }
}
