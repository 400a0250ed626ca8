/*
 * Two-way conversion for whole documents between stored and model forms, plus the DocumentType
 * that the translator handles.
 */
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;

namespace GalriRa.Persistence.InternalDocuments.Translators
{
    public interface IDocumentTranslator<TInternalDocument, TDocument>
        where TInternalDocument : class
        where TDocument : class
    {
        TDocument TranslateFrom(TInternalDocument internalDocument);

        TInternalDocument TranslateTo(TDocument document);

        DocumentType DocumentType { get; }
    }
}
