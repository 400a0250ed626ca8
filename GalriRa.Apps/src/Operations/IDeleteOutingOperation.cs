/*
 * Binds the generic delete operation to outings, with factories that take the outing and,
 * optionally, a deferred failure message.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.Apps.Operations
{
    public delegate IDeleteOutingOperation DeleteOutingOperationFactory(IOuting outing);

    public delegate IDeleteOutingOperation DeleteOutingOperationMessageFactory(IOuting outing, System.Func<string> deletionFailedMessageFactory);

    public interface IDeleteOutingOperation : IDeleteDocumentOperation<IOuting, GalriRa.DataAccess.InternalDocuments.Outing>
    {
    }
}
