/*
 * Converts bitfield entries between internal stored and public document forms; translating from
 * the internal form also takes a DataType, while translating back takes only the entry.
 */
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public interface IBitFieldEntryTranslator
    {
        GalriRa.DataAccess.Documents.IBitFieldEntry TranslateFrom(GalriRa.DataAccess.InternalDocuments.BitFieldEntry internalDocumentComponent, DataType dataType);
        GalriRa.DataAccess.InternalDocuments.BitFieldEntry TranslateTo(GalriRa.DataAccess.Documents.IBitFieldEntry documentComponent);
    }
}
