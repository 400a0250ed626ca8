/*
 * Binds the component translator to stored outing property lists and the outing properties
 * collection.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators.Collections;

public interface IOutingPropertiesTranslator : IDocumentComponentTranslator<List<OutingProperty>, Documents.Collections.IOutingProperties>
{
}
