/*
 * Maps a bitfield between its internal stored form and its public document form, with a DataType
 * supplied only on the inbound direction.
 */
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public interface IBitFieldTranslator
    {
        GalriRa.DataAccess.Documents.IBitField TranslateFrom(GalriRa.DataAccess.InternalDocuments.BitField internalDocumentComponent, DataType dataType);
        GalriRa.DataAccess.InternalDocuments.BitField TranslateTo(GalriRa.DataAccess.Documents.IBitField documentComponent);
    }
}
