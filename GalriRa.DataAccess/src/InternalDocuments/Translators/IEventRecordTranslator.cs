/*
 * Binds the component translator to a stored event record and its document interface.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators;

public interface IEventRecordTranslator : IDocumentComponentTranslator<EventRecord, IEventRecord>
{
}
