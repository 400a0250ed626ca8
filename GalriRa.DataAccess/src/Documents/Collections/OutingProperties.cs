/*
 * Concurrent collection of outing properties keyed by Tag, with a typed lookup and an
 * insert-or-update added.
 */
using System;
using Qualefen.Attributes;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class OutingProperties : ConcurrentSubDocumentDictionary<string, IOutingProperty>, IOutingProperties
    {
        public void InsertOrUpdate(IOutingProperty outingProperty)
        {
            if (outingProperty == null)
            {
                throw new ArgumentNullException(nameof(outingProperty));
            }

            // The indexer replaces any property already stored under the same tag, unlike TryAdd,
            // which keeps the existing one.
            this[ExtractKey(outingProperty)] = outingProperty;
        }

        public (bool, IOutingProperty<T>) TryGet<T>(string key)
        {
            var (isTher, obj) = TryGet(key);
            var val = obj as IOutingProperty<T>;

            // The flag follows the cast, so a missing key and a property of a different value type
            // both give (false, null).
            return (val != null, val);
        }

        protected override string ExtractKey([ValidatedNotNull] IOutingProperty value)
        {
            return value.Tag;
        }
        
        bool IConcurrentSubDocumentDictionary<string, IOutingProperty>.TryAdd(string key, IOutingProperty subDocument)
        {
            return base.TryAdd(key, subDocument);
        }
    }
}
