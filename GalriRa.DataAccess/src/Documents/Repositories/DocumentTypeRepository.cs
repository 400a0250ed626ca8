/*
 * Resolves the DocumentType declared on a CLR type through its DocumentTypeAttribute, and caches
 * the outcome per type in a cache obtained once from the injected factory. Misses are cached too,
 * as records with a null document type, so later lookups for the same type are answered from the
 * cache without reflection.
 */
using System;
using System.Reflection;
using GalriRa.Persistence;
using GalriRa.Persistence.Documents;
using Qualefen.Caching;

namespace GalriRa.DataAccess.Documents.Repositories
{
    public class DocumentTypeRepository : IDocumentTypeRepository
    {
        private readonly IConcurrentEternalCache<Type, IDocumentTypeRecord> m_cache;

        private readonly DocumentTypeRecordFactory m_documentTypeRecordFactory;

        public DocumentTypeRepository(
            Func<IConcurrentEternalCache<Type, IDocumentTypeRecord>> cacheFactory,
            DocumentTypeRecordFactory documentTypeRecordFactory)
        {
            if (cacheFactory == null)
            {
                throw new ArgumentNullException(nameof(cacheFactory));
            }

            // The factory is invoked once, here; the resulting cache lives as long as this
            // repository.
            m_cache = cacheFactory();

            m_documentTypeRecordFactory = documentTypeRecordFactory ?? throw new ArgumentNullException(nameof(documentTypeRecordFactory));
        }

        public (bool exists, DocumentType documentType) TryGetFor(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Perform a type lookup against the given type, or lookup the record from the cache
            var documentType = m_cache.GetOrAdd(type, () =>
            {
                DocumentType? localType = default;

                var documentTypeAttribute = type.GetCustomAttribute<DocumentTypeAttribute>();
                if (documentTypeAttribute != null)
                {
                    localType = documentTypeAttribute.DocumentType;
                }
                
                return m_documentTypeRecordFactory(localType);
            }).DocumentType;

            // A type without the attribute returns (false, default(DocumentType)).
            return (documentType.HasValue, documentType ?? default);
        }
    }
}
