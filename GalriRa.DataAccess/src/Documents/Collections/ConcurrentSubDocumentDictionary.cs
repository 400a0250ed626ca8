/*
 * A ConcurrentDictionary in which each document's key is derived by the subclass through
 * ExtractKey, so callers add and remove documents without supplying keys. Adds never overwrite an
 * existing key. Lookups return an existence flag together with the value, and Keys and Values are
 * exposed again as plain enumerables.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Qualefen.Attributes;

namespace GalriRa.DataAccess.Documents.Collections
{
    public abstract class ConcurrentSubDocumentDictionary<TKey, TSubDocument> : ConcurrentDictionary<TKey, TSubDocument>, IConcurrentSubDocumentDictionary<TKey, TSubDocument> where TSubDocument : class
    {
        protected abstract TKey ExtractKey(TSubDocument value);

        public bool TryAdd(TSubDocument subDocument)
        {
            if (subDocument == null)
            {
                throw new ArgumentNullException(nameof(subDocument));
            }

            var idKey = ExtractKey(subDocument);
            return TryAdd(idKey, subDocument);
        }

        public bool TryRemove(TSubDocument subDocument)
        {
            if (subDocument == null)
            {
                throw new ArgumentNullException(nameof(subDocument));
            }

            // Removal goes by the derived key, so whatever document currently sits under that key
            // is removed, even if it is a different instance.
            var key = ExtractKey(subDocument);
            return TryRemove(key);
        }

        public bool TryRemove(TKey key)
        {
            TSubDocument _;
            return TryRemove(key, out _);
        }
        
        public (bool exists, TSubDocument subDocument) TryGet(TKey key)
        {
            TSubDocument value;
            var success = TryGetValue(key, out value);
            // On a miss the tuple is (false, null).
            return (success, value);
        }

        public new IEnumerable<TSubDocument> Values => base.Values;

        public new IEnumerable<TKey> Keys => base.Keys;

        bool IConcurrentSubDocumentDictionary<TKey, TSubDocument>.TryAdd(TKey key, TSubDocument subDocument)
        {
            return base.TryAdd(key, subDocument);
        }
    }
}
