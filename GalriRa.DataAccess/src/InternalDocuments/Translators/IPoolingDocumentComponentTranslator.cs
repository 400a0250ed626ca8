using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators;

/// <summary>
/// A component translator that hands out one translated instance for equal internal components.
/// </summary>
public interface IPoolingDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent> : IDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent>
    where TInternalDocumentComponent : class, IEquatable<TInternalDocumentComponent>
    where TDocumentComponent : class
{
}
