/*
 * Declares a generic two-way translator between a document type and an object type, both
 * restricted to reference types.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    public interface ITranslator<TSerializationDocument, TObject>
        where TSerializationDocument : class
        where TObject : class
    {
        TObject TranslateFrom(TSerializationDocument serializationDocument);
        TSerializationDocument TranslateTo(TObject obj);
    }
}
