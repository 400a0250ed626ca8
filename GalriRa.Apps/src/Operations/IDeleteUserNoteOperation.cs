/*
 * Binds the generic delete operation to user notes, with factories that take the note and,
 * optionally, a deferred failure message.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.Apps.Operations
{
    public delegate IDeleteUserNoteOperation DeleteUserNoteOperationFactory(IUserNote userNote);

    public delegate IDeleteUserNoteOperation DeleteUserNoteOperationMessageFactory(IUserNote userNote, System.Func<string> deletionFailedMessageFactory);

    public interface IDeleteUserNoteOperation : IDeleteDocumentOperation<IUserNote, GalriRa.DataAccess.InternalDocuments.UserNote>
    {
    }
}
