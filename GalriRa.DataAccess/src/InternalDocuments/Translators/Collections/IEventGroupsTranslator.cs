/*
 * Binds the component translator to stored event group lists and the event groups collection.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators.Collections;

public interface IEventGroupsTranslator : IDocumentComponentTranslator<List<EventGroup>, Documents.Collections.IEventGroups>
{
}
