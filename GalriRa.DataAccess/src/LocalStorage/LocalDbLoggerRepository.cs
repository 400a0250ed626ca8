/*
 * Hands out one shared logger per DocumentType. It builds the logger with the factory on the first
 * request and returns the cached instance on every later request.
 */
using System;
using GalriRa.Persistence.Documents;
using Qualefen.Caching;

namespace GalriRa.DataAccess.LocalStorage;

public class LocalDbLoggerRepository : ILocalDbLoggerRepository
{
    private readonly IConcurrentEternalCache<DocumentType, ILocalDbLogger> m_cache;
    private readonly LocalDbLoggerFactory m_localDbLoggerFactory;

    public LocalDbLoggerRepository(Func<IConcurrentEternalCache<DocumentType, ILocalDbLogger>> cacheFactory, LocalDbLoggerFactory localDbLoggerFactory)
    {
        if (cacheFactory is null)
        {
            throw new ArgumentNullException(nameof(cacheFactory));
        }

        m_cache = cacheFactory();
        m_localDbLoggerFactory = localDbLoggerFactory ?? throw new ArgumentNullException(nameof(localDbLoggerFactory));
    }

    public ILocalDbLogger GetFor(DocumentType documentType)
    {
        // The cache comes from the injected factory, and entries are never removed.
        return m_cache.GetOrAdd(documentType, () => m_localDbLoggerFactory(documentType));
    }
}
