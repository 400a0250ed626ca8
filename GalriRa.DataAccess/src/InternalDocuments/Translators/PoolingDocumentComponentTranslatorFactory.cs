/*
 * Supplies a factory delegate for translators that reuse previously translated document
 * components.
 */
using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Caching;
using System;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Wraps the given inner translator together with a cache keyed by internal components;
    /// internal components must be classes implementing IEquatable.
    /// </summary>
    public delegate IPoolingDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent>
        PoolingDocumentComponentTranslatorFactory<TInternalDocumentComponent, TDocumentComponent>
        (IDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent> translator,
        ICache<TInternalDocumentComponent, TDocumentComponent> pool)
        where TInternalDocumentComponent : class, IEquatable<TInternalDocumentComponent>
        where TDocumentComponent : class;
}
