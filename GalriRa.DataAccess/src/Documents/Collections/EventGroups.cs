/*
 * Concurrent collection of event groups keyed by Tag. It starts empty and, through the base
 * TryAdd, keeps the first group added for any tag.
 */
using System.Collections.Generic;
using Qualefen.Attributes;

namespace GalriRa.DataAccess.Documents.Collections
{
    public class EventGroups : ConcurrentSubDocumentDictionary<string, IEventGroup>, IEventGroups
    {
        
        protected override string ExtractKey([ValidatedNotNull] IEventGroup value)
        {
            return value.Tag;
        }
        bool IConcurrentSubDocumentDictionary<string, IEventGroup>.TryAdd(string key, IEventGroup subDocument)
        {
            return base.TryAdd(key, subDocument);
        }
    }
}
