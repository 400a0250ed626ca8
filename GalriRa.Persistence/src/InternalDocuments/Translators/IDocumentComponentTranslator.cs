/*
 * Two-way conversion for one part of a document: TranslateTo builds the stored form from the
 * model, and TranslateFrom does the reverse.
 */
namespace GalriRa.Persistence.InternalDocuments.Translators
{
    public interface IDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent>
        where TInternalDocumentComponent : class
        where TDocumentComponent : class
    {
        TInternalDocumentComponent TranslateTo(TDocumentComponent documentComponent);

        TDocumentComponent TranslateFrom(TInternalDocumentComponent internalDocumentComponent);
    }
}
